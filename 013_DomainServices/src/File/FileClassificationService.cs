/*
 * Reads file classifications from the item cache and loads the files filed under a classification
 * for five file kinds: article, occurrence, product, project and system. Each kind has its own
 * mapper builder and property mapper. Each per-kind method converts the requested attribute
 * definitions into that kind's property definitions, builds an SQL filter keyed on the
 * classification id, and asks the kind's builder for matching items. GetAllFilesFor merges the
 * kinds the current user's equipment and system rights allow. ConfigureEventHandling creates the
 * change event and subscribes to cache clears, which later fire it.
 */
using Domain;
using Infrastructure.Framework.Execution;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using PGK.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;

namespace Domain.Services.File
{
    [Singleton]
    public class FileClassificationService : IFileClassificationService
    {
        /// <summary>
        /// Builders that run the file queries, one per file kind; GetItems takes the property
        /// definitions to load and a DbFilter.
        /// </summary>
        private readonly IDbItemMapperBuilder<ArticleFile> articleFileBuilder;
        private readonly IDbItemMapperBuilder<OccurrenceFile> occurrenceFileBuilder;
        private readonly IDbItemMapperBuilder<ProductFile> productFileBuilder;
        private readonly IDbItemMapperBuilder<ProjectFile> projectFileBuilder;
        private readonly IDbItemMapperBuilder<SystemFile> systemFileBuilder;
        /// <summary>
        /// Read only by GetAllFilesFor to decide which file kinds are returned.
        /// </summary>
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Supplies the cached classifications and raises ItemsCacheCleared, which drives
        /// FileClassificationServiceContentChanged.
        /// </summary>
        private readonly IItemCache cache;

        /// <summary>
        /// Property mappers, one per file kind, used to turn a caller's attribute definition into
        /// the matching definition of that kind by StringId.
        /// </summary>
        private readonly IItemPropertyMapper articleFilePropertyMapper;
        private readonly IItemPropertyMapper occurrenceFilePropertyMapper;
        private readonly IItemPropertyMapper productFilePropertyMapper;
        private readonly IItemPropertyMapper projectFilePropertyMapper;
        private readonly IItemPropertyMapper systemFilePropertyMapper;

        public FileClassificationService(IUserPermission userPermission,
                                         IDbItemMapperBuilder<ArticleFile> articleFileBuilder,
                                         IDbItemMapperBuilder<OccurrenceFile> occurrenceFileBuilder,
                                         IDbItemMapperBuilder<ProductFile> productFileBuilder,
                                         IDbItemMapperBuilder<ProjectFile> projectFileBuilder,
                                         IDbItemMapperBuilder<SystemFile> systemFileBuilder,
                                         IItemCache cache,
                                         IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            this.userPermission = userPermission;
            this.articleFileBuilder = articleFileBuilder;
            this.occurrenceFileBuilder = occurrenceFileBuilder;
            this.productFileBuilder = productFileBuilder;
            this.projectFileBuilder = projectFileBuilder;
            this.systemFileBuilder = systemFileBuilder;
            this.cache = cache;

            // The property mappers are resolved once here, so each query reuses them instead of
            // asking the factory again.
            this.articleFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(ArticleFile));
            this.occurrenceFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(OccurrenceFile));
            this.productFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(ProductFile));
            this.projectFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(ProjectFile));
            this.systemFilePropertyMapper = itemPropertyMapperFactory.Get(typeof(SystemFile));
        }

        /// <summary>
        /// Stays null until ConfigureEventHandling runs; OnItemsCacheCleared calls Fire on it.
        /// </summary>
        public WeakEvent FileClassificationServiceContentChanged { get; set; }

        /// <summary>
        /// Each call assigns a new WeakEvent and adds one more cache subscription, so handlers
        /// attached to an earlier event instance no longer hear about clears.
        /// </summary>
        public void ConfigureEventHandling()
        {
            FileClassificationServiceContentChanged = new WeakEvent();

            cache.ItemsCacheCleared += OnItemsCacheCleared;
        }

        /// <summary>
        /// Links parents and children on the objects the cache returns, and redoes it on every
        /// call; both lookups scan the whole list, so the cost grows with the square of the count.
        /// For example, with classifications 1 and 2 where 2 has ParentId 1, classification 1 gets
        /// Subclassifications [2] and classification 2 gets Parent 1. A ParentId that matches no Id
        /// leaves Parent null.
        /// </summary>
        public IList<FileClassification> GetAll()
        {
            var classifications = cache.Items<FileClassification>();

            foreach (var classification in classifications)
            {
                classification.Subclassifications = classifications.Where(c => c.ParentId == classification.Id).ToList();
                classification.Parent = classifications.FirstOrDefault(c => c.Id == classification.ParentId);
            }

            return classifications;
        }

        /// <summary>
        /// Article files come from the recursive variant here, so files in descendant
        /// classifications are included; duplicates across kinds are not removed. For example, with
        /// EquipmentRights 2 and SystemRights 5, the result holds article, occurrence, product and
        /// project files but no system files. If both rights are above 3, the list is empty.
        /// </summary>
        public IList<Domain.File> GetAllFilesFor(FileClassification ce,
            IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            var files = new List<Domain.File>();

            if (userPermission.EquipmentRights <= 3)
            {
                files = files.Concat(GetRecursiveArticleFilesFor(ce, attributesDefinitionsToLoad)).
                                  Concat(GetOccurrenceFilesFor(ce, attributesDefinitionsToLoad)).
                                  Concat(GetProductFilesFor(ce, attributesDefinitionsToLoad)).
                                  Concat(GetProjectFilesFor(ce, attributesDefinitionsToLoad)).
                                  ToList();
            }


            // SystemRights is cast to int before the comparison, while EquipmentRights is compared
            // directly.
            if ((int)userPermission.SystemRights <= 3)
            {
                files = files.Concat(GetSystemFilesFor(ce, attributesDefinitionsToLoad)).ToList();
            }

            return files;
        }

        public IList<Domain.File> GetArticleFilesFor(FileClassification ce)
        {
            return GetArticleFilesFor(ce, null);
        }

        /// <summary>
        /// Only files mapped directly to this classification are matched, because the non-recursive
        /// filter is used. A null attribute list means no extra attributes, and the builder then
        /// receives an empty list.
        /// </summary>
        public IList<Domain.File> GetArticleFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // we need the ids of all properties. With this code it is simple to ask the mapper to get a property definition and retrieve the ID from it.
            var attributeDefinitions = (attributesDefinitionsToLoad != null) ?
                attributesDefinitionsToLoad.Select(def => articleFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList() :
                Enumerable.Empty<AttributeDefinition>();

            var filter = GetFilesFilterForTableFor(ce, "article");

            // ToList is needed because the null branch yields only an IEnumerable, and the builder
            // is handed a list.
            return articleFileBuilder.GetItems(attributeDefinitions.ToList(), filter).Cast<Domain.File>().ToList();
        }

        public IList<Domain.File> GetRecursiveArticleFilesFor(FileClassification ce)
        {
            return GetRecursiveArticleFilesFor(ce, null);
        }

        /// <summary>
        /// Matches files mapped to this classification's related classifications, as listed in
        /// file_classification_tree_helper.
        /// </summary>
        public IList<Domain.File> GetRecursiveArticleFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // we need the ids of all properties. With this code it is simple to ask the mapper to get a property definition and retrieve the ID from it.
            var attributeDefinitions = (attributesDefinitionsToLoad != null) ?
                attributesDefinitionsToLoad.Select(def => articleFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList() :
                Enumerable.Empty<AttributeDefinition>();

            var filter = GetFilesRecursiveFilterForTableFor(ce, "article");

            return articleFileBuilder.GetItems(attributeDefinitions.ToList(), filter).Cast<Domain.File>().ToList();
        }

        public IList<Domain.File> GetOccurrenceFilesFor(FileClassification ce)
        {
            return GetOccurrenceFilesFor(ce, null);
        }

        /// <summary>
        /// Despite having no Recursive in its name, this method uses the recursive filter, as do
        /// the product, project and system variants.
        /// </summary>
        public IList<Domain.File> GetOccurrenceFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // we need the ids of all properties. With this code it is simple to ask the mapper to get a property definition and retrieve the ID from it.
            var attributeDefinitions = (attributesDefinitionsToLoad != null) ?
                attributesDefinitionsToLoad.Select(def => occurrenceFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList() :
                Enumerable.Empty<AttributeDefinition>();

            var filter = GetFilesRecursiveFilterForTableFor(ce, "occurrence");

            return occurrenceFileBuilder.GetItems(attributeDefinitions.ToList(), filter).Cast<Domain.File>().ToList();
        }

        public IList<Domain.File> GetProductFilesFor(FileClassification ce)
        {
            return GetProductFilesFor(ce, null);
        }

        public IList<Domain.File> GetProductFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // we need the ids of all properties. With this code it is simple to ask the mapper to get a property definition and retrieve the ID from it.
            var attributeDefinitions = (attributesDefinitionsToLoad != null) ?
                attributesDefinitionsToLoad.Select(def => productFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList() :
                Enumerable.Empty<AttributeDefinition>();

            // Product files are looked up through the offered_article mapping table, not a table
            // named after products.
            var filter = GetFilesRecursiveFilterForTableFor(ce, "offered_article");

            return productFileBuilder.GetItems(attributeDefinitions.ToList(), filter).Cast<Domain.File>().ToList();
        }

        public IList<Domain.File> GetProjectFilesFor(FileClassification ce)
        {
            return GetProjectFilesFor(ce, null);
        }

        public IList<Domain.File> GetProjectFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // we need the ids of all properties. With this code it is simple to ask the mapper to get a property definition and retrieve the ID from it.
            var attributeDefinitions = (attributesDefinitionsToLoad != null) ?
                attributesDefinitionsToLoad.Select(def => projectFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList() :
                Enumerable.Empty<AttributeDefinition>();

            var filter = GetFilesRecursiveFilterForTableFor(ce, "project");

            return projectFileBuilder.GetItems(attributeDefinitions.ToList(), filter).Cast<Domain.File>().ToList();
        }

        public IList<Domain.File> GetSystemFilesFor(FileClassification ce)
        {
            return GetSystemFilesFor(ce, null);
        }

        public IList<Domain.File> GetSystemFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // we need the ids of all properties. With this code it is simple to ask the mapper to get a property definition and retrieve the ID from it.
            var attributeDefinitions = (attributesDefinitionsToLoad != null) ?
                attributesDefinitionsToLoad.Select(def => systemFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList() :
                Enumerable.Empty<AttributeDefinition>();

            var filter = GetFilesRecursiveFilterForTableFor(ce, "system");

            return systemFileBuilder.GetItems(attributeDefinitions.ToList(), filter).Cast<Domain.File>().ToList();
        }

        /// <summary>
        /// Each count-attribute getter creates a fresh FileClassificationMapper and delegates to
        /// it, so these methods use no state of this service.
        /// </summary>
        public DbSelectAttributeDefinition GetArticleFileCountAttribute()
        {
            return new FileClassificationMapper().GetArticleFileCountAttribute();
        }

        public DbSelectAttributeDefinition GetOccurrenceFileCountAttribute()
        {
            return new FileClassificationMapper().GetOccurrenceFileCountAttribute();
        }


        public DbSelectAttributeDefinition GetProductFileCountAttribute()
        {
            return new FileClassificationMapper().GetProductFileCountAttribute();
        }

        public DbSelectAttributeDefinition GetSystemFileCountAttribute()
        {
            return new FileClassificationMapper().GetSystemFileCountAttribute();
        }

        /// <summary>
        /// The entity name is formatted straight into the SQL text, while the classification id is
        /// bound as the :id parameter. For "article", the filter is: fileid IN (SELECT fileid from
        /// article_file_classification_map WHERE classification_id = :id).
        /// </summary>
        private static DbFilter GetFilesFilterForTableFor(FileClassification fc, string entityName)
        {
            return new DbFilter(
                string.Format("fileid IN (SELECT fileid from {0}_file_classification_map WHERE classification_id = :id)", entityName),
                new Dictionary<string, object> { { "id", fc.Id } }
            );
        }

        /// <summary>
        /// Widens the match to every child_id that the tree helper table lists for parent_id = :id.
        /// For "project", the filter is: fileid IN (SELECT fileid from
        /// project_file_classification_map WHERE classification_id IN (SELECT child_id FROM
        /// file_classification_tree_helper WHERE parent_id = :id)).
        /// </summary>
        private static DbFilter GetFilesRecursiveFilterForTableFor(FileClassification fc, string entityName)
        {
            return new DbFilter(
                string.Format("fileid IN (SELECT fileid from {0}_file_classification_map WHERE classification_id IN ", entityName) +
                "(SELECT child_id FROM file_classification_tree_helper WHERE parent_id = :id))",
                new Dictionary<string, object> { { "id", fc.Id } }
            );
        }

        #region Event Handler

        /// <summary>
        /// Clears of other entity types are ignored, so listeners are notified only when cached
        /// FileClassification items are dropped.
        /// </summary>
        private void OnItemsCacheCleared(Type entityType)
        {
            if (entityType == typeof(FileClassification))
            {
                FileClassificationServiceContentChanged.Fire();
            }
        }

        #endregion
    }
}
