/*
 * Creates product files and gathers the files linked to a product. Create checks the product list,
 * has the base class build the file and attaches the products. GetFilesFor maps the requested
 * attribute definitions onto ArticleFile and ProductFile properties by StringId. When an article
 * is set, it loads that article's files through the product's article filter and marks them
 * read-only, then appends the product's own files after them.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Files
{
    internal sealed class ProductFileService : AbstractFileServiceBase, IProductFileService
    {
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductFileService"/> class.
        /// </summary>
        public ProductFileService(IDbItemBuilderFactory itemMapperBuilderFactory, IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
        }

        #endregion

        #region Methods

        public ProductFile Create(string name, string path, IEnumerable<Product> entities)
        {
            // The guard runs before the base Create, so nothing is built when it throws.
            entities.ThrowIfNullOrEmpty("entities");
            var result = Create<ProductFile>(name, path);
            result.Products.AddRangeUnique(entities);
            return result;
        }


        /// <summary>
        /// Returns all ArticleFiles and ProductFiles for a product
        /// </summary>
        public IEnumerable<File> GetFilesFor(Product product, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            product.ThrowIfNull("product");
            
            // Listed once since the definitions are mapped for two file types.
            var attributesDefinitions = attributesDefinitionsToLoad.AsList();
            var files = new List<File>();

            if (product.Article != null)
            {
                IItemPropertyMapper<ArticleFile> articleFilePropertyMapper = itemPropertyMapperFactory.Get<ArticleFile>();
                var attDefList = attributesDefinitions.Select(def => articleFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
                
                var articleFiles = itemMapperBuilderFactory.Get<ArticleFile>().GetItems(attDefList, product.ArticleFilesFilter);
                foreach (var articleFile in articleFiles)
                {
                    // Each loaded article file is marked read-only before it is added; the product
                    // files below are not marked.
                    articleFile.MarkReadOnly();
                }
                
                files.AddRange(articleFiles);
            }

            IItemPropertyMapper<ProductFile> productFilePropertyMapper = itemPropertyMapperFactory.Get<ProductFile>();
            var attDef = attributesDefinitions.Select(def => productFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();

            // Product files are loaded whether or not an article exists, filtered by the product's
            // FilesFilter.
            var productFiles = itemMapperBuilderFactory.Get<ProductFile>().GetItems(attDef, product.FilesFilter);
            files.AddRange(productFiles);
            // With no article the result holds only product files; otherwise article files come
            // first.
            return files;
        }


        #endregion
    }
}
