/*
 * Prepares occurrences for saving in a classification-based component import. For a new occurrence
 * it stamps the run number, raises the quantity to at least 1 and makes sure the article is one of
 * the allowed ones. If it is not, it substitutes the first allowed article, creates and classifies
 * a new one, or rejects the row. When a product is configured, it then finds or creates that
 * product for the article. Existing occurrences skip all of this, and every item that is not
 * rejected ends in the base validator.
 */
using System.Linq;
using Domain;
using Domain.Services;
using Domain.Services.Products;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class ComponentOccurrenceByClassificationToSaveValidator : OccurrenceToSaveValidator
    {
        private readonly ComponentOccurrenceOptions options;
        private readonly IArticleClassificationService articleClassificationService;
        private readonly IProductCreateService productService;

        public ComponentOccurrenceByClassificationToSaveValidator(ComponentOccurrenceOptions options, IArticleClassificationService articleClassificationService, IProductCreateService productService)
        {
            this.options = options;
            this.articleClassificationService = articleClassificationService;
            this.productService = productService;
        }

        public override bool ValidateItemToSave(Occurrence itemToSave, IImportDataContext dataContext,
            ImportLogger logger)
        {
            if (itemToSave.IsNew) // When importing new items
            {
                itemToSave.RunNo = options.RunNo;

                // Quantities of zero or below become 1, so 0 or -3 is saved as 1 while 2 stays 2.
                if (itemToSave.Quantity < 1)
                    itemToSave.Quantity = 1;

                var articleIds = options.AllowedArticles.Select(x => x.Id).ToList();
                // An empty AllowedArticles never contains the id, so with no allowed articles
                // every new item goes on to creation or rejection.
                if (!articleIds.Contains(itemToSave.ArticleId))
                {
                    if (options.AllowedArticles.Any())
                    {
                        // Only the Id is set on this Article object, and the occurrence points at
                        // the first allowed article, not at one matching the row.
                        itemToSave.Article = new Article { Id = articleIds.First() };
                        itemToSave.ArticleId = articleIds.First();
                    }
                    else if (options.CreateArticleIfNotFound)
                    {
                        var articleId = CreateArticle();

                        itemToSave.Article = new Article { Id = articleId };
                        itemToSave.ArticleId = articleId;
                    }
                    else
                    {
                        // Returning false without calling the base validator stops this item here.
                        logger.LogError(new ValueNotSetError(Language.GetLang("LANG_NOT_ALLOWED_TO_CREATE_ARTICLE")),
                            dataContext);
                        return false;
                    }
                }

                // Product handling runs after the article was kept or assigned above, because the
                // product lookup and the new product both use itemToSave.ArticleId.
                if (options.HasProduct)
                {
                    // Empty strings become null before the lookup and before a new product is
                    // built. This writes to the shared options object, so later items also see the
                    // null values.
                    if (string.IsNullOrEmpty(options.ProductName))
                        options.ProductName = null;
                    if (string.IsNullOrEmpty(options.ProductNumber))
                        options.ProductNumber = null;

                    var product = productService.FindProductBy(options.ProductName, options.ProductNumber, options.ProductSupplier, options.ProductManufacturer, itemToSave.ArticleId);

                    if (product == null)
                    {
                        var newProduct = new Product
                        {
                            Name = options.ProductName,
                            Number = options.ProductNumber,
                            ArticleId = itemToSave.ArticleId
                        };

                        product = productService.CreateWithSupplierAndManufacturer(newProduct,
                            options.ProductSupplier,
                            options.ProductManufacturer);
                    }

                    itemToSave.ProductId = product.Id;
                    itemToSave.Product = product;
                }
            }

            return base.ValidateItemToSave(itemToSave, dataContext, logger);
        }

        /// <summary>
        /// Creates the article, adds the configured classification and removes the system
        /// classification type from it. A failed creation throws ImportException instead of
        /// returning an id.
        /// </summary>
        private int CreateArticle()
        {
            int articleID;
            if (articleClassificationService.CreateArticleForComponent(options.ArticleName, options.LevelIdForNewItems,
                out articleID))
            {

                articleClassificationService.AddArticleClassification(articleID, options.ClassificationId, options.ClassificationTypeId, true);
                articleClassificationService.RemoveArticleClassificationOfType(articleID, options.SystemClassificationTypeId);

                return articleID;
            }

            throw new ImportException(Language.GetLang("LANG_CREATE_ARTICLE_FAILED"));
        }
    }
}
