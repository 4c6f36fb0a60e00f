/*
 * Builds occurrence files and collects the files linked to an occurrence. Create checks the
 * entities, lets the base class make the file and attaches the occurrences. GetFilesFor first
 * reloads the occurrence with its product's Id. It then queries article files, the occurrence's
 * own files and product files, in that order. Each query uses that file type's own property mapper
 * and the occurrence's matching filter, and everything is returned in one list.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;

namespace Domain.Services.Files
{
    internal sealed class OccurrenceFileService : AbstractFileServiceBase, IOccurrenceFileService
    {
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OccurrenceFileService"/> class.
        /// </summary>
        public OccurrenceFileService(IDbItemBuilderFactory itemMapperBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
        }

        #endregion

        #region Methods

        public OccurrenceFile Create(string name, string path, IEnumerable<Occurrence> entities)
        {
            // The guard runs before the base Create, so no file is built when it throws.
            entities.ThrowIfNullOrEmpty("entities");
            var result = Create<OccurrenceFile>(name, path);
            result.Occurrences.AddRangeUnique(entities);
            return result;
        }


        /// <summary>
        /// Returns all ArticleFiles, Occurrencefiles and ProductFilesfor a occurrence
        /// </summary>
        public IEnumerable<File> GetFilesFor(Occurrence occurrence, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            occurrence.ThrowIfNull("occurrence");
            
            // Materialized once because the same definitions are mapped for up to three file types
            // below.
            var attributesDefinitions = attributesDefinitionsToLoad.AsList();
            var files = new List<File>();

            // Builds the attribute definition for Product.Id through the occurrence mapper's
            // related Product mapper. The reload that uses it runs before the Product check
            // further down, which reads that reference.
            var reload = itemPropertyMapperFactory.Get<Occurrence>().GetRelatedMapper<Product>(x => x.Product).GetProperty(x => x.Id);
            itemMapperBuilderFactory.Get<Occurrence>().Reload(occurrence, new List<AttributeDefinition> { reload } );

            // Article files are queried only when the occurrence has an article; otherwise the
            // list starts with the occurrence's own files.
            if (occurrence.Article != null)
            {
                IItemPropertyMapper<ArticleFile> articleFilePropertyMapper = itemPropertyMapperFactory.Get<ArticleFile>();
                // Each requested definition is looked up by its StringId in the ArticleFile
                // mapper, so one definition yields the ArticleFile property with that id. ToList
                // runs all lookups before the query.
                var attDefList = attributesDefinitions.Select(def => articleFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
                
                var articleFiles =
                    itemMapperBuilderFactory.Get<ArticleFile>().GetItems(attDefList, occurrence.ArticleFilesFilter);
                files.AddRange(articleFiles);
            }

            IItemPropertyMapper<OccurrenceFile> occurrenceFilePropertyMapper = itemPropertyMapperFactory.Get<OccurrenceFile>();
            // Occurrence files are queried regardless of article or product, with the definitions
            // remapped against the OccurrenceFile mapper.
            var attDef = attributesDefinitions.Select(def => occurrenceFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
            var occFiles = itemMapperBuilderFactory.Get<OccurrenceFile>().GetItems(attDef, occurrence.FilesFilter);
            files.AddRange(occFiles);
            

            if (occurrence.Product != null) // often, but not always there is a product attached to the Occurrence
            {
                IItemPropertyMapper<ProductFile> productFilePropertyMapper = itemPropertyMapperFactory.Get<ProductFile>();
                // Same mapping against the ProductFile mapper; product files come last in the
                // result.
                var attDefXXX = attributesDefinitions.Select(def => productFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
                
                var productFiles =
                    itemMapperBuilderFactory.Get<ProductFile>().GetItems(attDefXXX, occurrence.ProductFilesFilter);
                files.AddRange(productFiles);
            }

            // The result holds article files, then occurrence files, then product files. With
            // neither article nor product it holds only occurrence files.
            return files;
        }
        #endregion
    }
}
