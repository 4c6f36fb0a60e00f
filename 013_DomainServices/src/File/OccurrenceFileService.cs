/*
 * Gathers the files linked to one occurrence from three sources: article files, the occurrence's
 * own files and, when it has a product, product files. It uses the filters the Occurrence object
 * exposes. Before querying, it reloads the occurrence's product id through an
 * OccurrenceMapperBuilder. The requested attribute definitions are translated separately into each
 * file kind's property definitions.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.File
{
    /// <summary>
    /// Provides services for OccurrenceFile instances.
    /// </summary>
    public class OccurrenceFileService : IOccurrenceFileService
    {
        /// <summary>
        /// The executer and project are used only to build the OccurrenceMapperBuilder that reloads
        /// the product id.
        /// </summary>
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IDbItemMapperBuilder<ArticleFile> articleFileMapperBuilder;
        private readonly IDbItemMapperBuilder<OccurrenceFile> occurrenceMapperBuilder;
        private readonly IDbItemMapperBuilder<ProductFile> productMapperBuilder;
        
        /// <summary>
        /// Property mappers, one per file kind, that turn a caller's attribute definition into that
        /// kind's definition by StringId.
        /// </summary>
        private readonly IItemPropertyMapper articleFilePropertyMapper;
        private readonly IItemPropertyMapper occurrencePropertyMapper;
        private readonly IItemPropertyMapper productFilePropertyMapper;

        public OccurrenceFileService(ISqlExecuter executer,
                                     IProject project,
                                     IDbItemMapperBuilder<ArticleFile> articleFileMapperBuilder,
                                     IDbItemMapperBuilder<OccurrenceFile> occurrenceFileMapperBuilder,
                                     IDbItemMapperBuilder<ProductFile> productFileMapperBuilder,
                                     IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.executer = executer;
            this.project = project;
            this.articleFileMapperBuilder = articleFileMapperBuilder;
            this.occurrenceMapperBuilder = occurrenceFileMapperBuilder;
            this.productMapperBuilder = productFileMapperBuilder;

            this.articleFilePropertyMapper = propertyMapperFactory.Get(typeof(ArticleFile));
            this.occurrencePropertyMapper = propertyMapperFactory.Get(typeof(OccurrenceFile));
            this.productFilePropertyMapper = propertyMapperFactory.Get(typeof(ProductFile));
        }

        /// <summary>
        /// The attribute list must not be null, because Select on it throws ArgumentNullException.
        /// Results are ordered article files, then occurrence files, then product files.
        /// </summary>
        public IEnumerable<Domain.File> GetFilesFor(Occurrence occurrence,
            IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            ThrowIfNoOccurrence(occurrence);

            var files = new List<Domain.File>();

            // The braces limit productMapper to the reload step. The attribute is reached by
            // walking Occurrence to Product to Id.
            AttributeDefinition productIdAttribute;
            {
                productIdAttribute = ItemPropertyMapperFactory.Create<Occurrence>()
                    .GetRelatedMapper<Occurrence, Product>(x => x.Product)
                    .GetProperty<Product, int>(x => x.Id);

                var productMapper = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(),executer,project);

                // Only the product id attribute is reloaded, and this happens before Product is
                // tested below.
                productMapper.Reload(occurrence, new List<AttributeDefinition>() {productIdAttribute});
            }

            var articleAttributes = attributesDefinitionsToLoad.Select(def =>
                articleFilePropertyMapper.GetPropertyRecursiveById(def.StringId))
                .ToList();

            var articleFiles = articleFileMapperBuilder.GetItems(articleAttributes, occurrence.ArticleFilesFilter);
            files.AddRange(articleFiles);

            var occurrenceAttributes = attributesDefinitionsToLoad.Select(def =>
                occurrencePropertyMapper.GetPropertyRecursiveById(def.StringId))
                .ToList();

            var occurrenceFiles = occurrenceMapperBuilder.GetItems(occurrenceAttributes, occurrence.FilesFilter);
            files.AddRange(occurrenceFiles);

            // Without a product, ProductFilesFilter is never used and no product-file query runs.
            if (occurrence.Product != null)
            {
                var productFileAttributes = attributesDefinitionsToLoad.Select(def =>
                    productFilePropertyMapper.GetPropertyRecursiveById(def.StringId))
                    .ToList();

                var productFiles = productMapperBuilder.GetItems(productFileAttributes, occurrence.ProductFilesFilter);

                files.AddRange(productFiles);
            }

            return files;
        }

        /// <summary>
        /// Raises ArgumentNullException naming the occurrence parameter, before any query or reload
        /// takes place.
        /// </summary>
        private static void ThrowIfNoOccurrence(Occurrence occurrence)
        {
            if (occurrence == null)
            {
                throw new System.ArgumentNullException("occurrence");
            }
        }
    }
}
