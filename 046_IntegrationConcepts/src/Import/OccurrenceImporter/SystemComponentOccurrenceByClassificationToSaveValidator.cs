/*
 * Fills in new occurrences from the component options before the base article check runs. It sets
 * the run number, raises quantity to at least 1, picks or creates the article, and optionally
 * finds or creates a product. Existing occurrences go straight to the base check.
 */
using Domain;
using Domain.Services;
using Domain.Services.Products;
using Infrastructure.ORM;
using Languages;
using System.Linq;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class SystemComponentOccurrenceByClassificationToSaveValidator : OccurrenceToSaveValidator
    {
        private readonly ComponentOccurrenceOptions options;
        private readonly IArticleClassificationService articleClassificationService;
        private readonly IProductCreateService productService;

        public SystemComponentOccurrenceByClassificationToSaveValidator(
            ComponentOccurrenceOptions options,
            IArticleClassificationService articleClassificationService,
            IProductCreateService productService)
        {
            this.options = options;
            this.articleClassificationService = articleClassificationService;
            this.productService = productService;
        }

        public override bool ValidateItemToSave(Occurrence itemToSave, IImportDataContext dataContext, ImportLogger logger)
        {
            if (itemToSave.IsNew)
            {
                // RunNo is overwritten from the options for every new occurrence, whatever the row
                // held.
                itemToSave.RunNo = this.options.RunNo;

                if (itemToSave.Quantity < 1)
                    itemToSave.Quantity = 1;

                // The occurrence's ArticleId is kept when it is in the allowed list; otherwise the
                // first allowed article is used. With no allowed articles, one is created if the
                // options permit, and if not an error is logged and false returned. For example,
                // allowed ids 7 and 9 with ArticleId 3 gives 7.
                var allowedArticles = this.options.AllowedArticles.Select(x => x.Id).ToList();

                if (allowedArticles.Contains(itemToSave.ArticleId))
                {
                    // The matched article is one of the allowed articles and is left for import.
                }
                else if (allowedArticles.Any())
                {
                    // A stub Article carrying only the Id is assigned along with ArticleId, so the
                    // object and the id name the same article and the base check passes.
                    itemToSave.Article = new Article { Id = allowedArticles.First() };
                    itemToSave.ArticleId = allowedArticles.First();
                }
                else if (this.options.CreateArticleIfNotFound)
                {
                    var createdArticleId = CreateArticle();
                    itemToSave.Article = new Article { Id = createdArticleId };
                    itemToSave.ArticleId = createdArticleId;
                }
                else
                {
                    var message = Language.GetLang("LANG_NOT_ALLOWED_TO_CREATE_ARTICLE");
                    logger.LogError(new Errors.ValueNotSetError(message), dataContext);
                    return false;
                }

                // The product is searched by the option fields and the chosen ArticleId, so this
                // must follow the article step. When none is found, one is created, with a null
                // name or number replaced by an empty string.
                if (this.options.HasProduct)
                {
                    var product = this.productService.FindProductBy(
                        this.options.ProductName,
                        this.options.ProductNumber,
                        this.options.ProductSupplier,
                        this.options.ProductManufacturer,
                        itemToSave.ArticleId);
                    if (product == null)
                    {
                        var productModel = new Product { Name = this.options.ProductName ?? string.Empty, Number = this.options.ProductNumber ?? string.Empty, ArticleId = itemToSave.ArticleId };

                        product = this.productService.CreateWithSupplierAndManufacturer(productModel,
                            this.options.ProductSupplier,
                            this.options.ProductManufacturer);
                    }

                    itemToSave.ProductId = product.Id;
                    itemToSave.Product = product;
                }
            }

            return base.ValidateItemToSave(itemToSave, dataContext, logger);
        }

        /// <summary>
        /// Creates the article from the options' name and level, then adds the options'
        /// classification to it. If creation reports failure, an ImportException is thrown, so
        /// ValidateItemToSave throws instead of returning false.
        /// </summary>
        private int CreateArticle()
        {
            int articleIdForComponent;
            if (this.articleClassificationService.CreateArticleForComponent(this.options.ArticleName, this.options.LevelIdForNewItems, out articleIdForComponent))
            {
                this.articleClassificationService.AddArticleClassification(articleIdForComponent, this.options.ClassificationId, this.options.ClassificationTypeId, true);
                return articleIdForComponent;
            }

            throw new ImportException(Language.GetLang("LANG_CREATE_ARTICLE_FAILED"));
        }
    }
}
