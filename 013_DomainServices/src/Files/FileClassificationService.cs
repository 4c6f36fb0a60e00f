/*
 * Manages a tree of file classifications kept in an item cache: it creates child nodes at the next
 * free position, deletes leaf nodes, reorders siblings by swapping positions, saves, and queries
 * the files linked to a classification. Reads go through the cache. Save and Delete clear the
 * FileClassification cache, and the constructor subscribes to the cache's clear notification so
 * that this clearing fires FileClassificationServiceContentChanged. GetAll rebuilds the Parent and
 * Subclassifications links from the flat cached list. File queries run once per file type, each
 * gated by read permission and filtered with a SQL subquery over a classification tree helper
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Infrastructure.Data;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Persistence;
using Infrastructure.Helpers;
using Infrastructure.Extensions;

namespace Domain.Services.Files
{
    internal class FileClassificationService : IFileClassificationService
    {
        private readonly IDbItemPersister<FileClassification> persister;
        private readonly IGenericFileTypeService genericFileTypeService;
        private readonly IGenericFileService genericFileService;
        private readonly IUserPermission userPermission;
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IUncategorizedFilesService uncategorizedFilesService;
        private readonly IItemCache cache;
        /// <summary>
        /// Fired by OnItemsCacheCleared whenever the cache is cleared for FileClassification,
        /// whether the clear comes from Save or Delete here or from any other caller.
        /// </summary>
        public WeakEvent FileClassificationServiceContentChanged { get; set; } = new WeakEvent();

        public FileClassificationService(IUserPermission userPermission, IDbItemBuilderFactory dbItemMapperBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory, IUncategorizedFilesService uncategorizedFilesService,
            IDbItemPersister<FileClassification> persister, IGenericFileTypeService genericFileTypeService,
            IGenericFileService genericFileService, IItemCache cache)
        {
            this.userPermission = userPermission;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.uncategorizedFilesService = uncategorizedFilesService;
            this.persister = persister;
            this.genericFileTypeService = genericFileTypeService;
            this.genericFileService = genericFileService;
            this.cache = cache;

            // Without this subscription, FileClassificationServiceContentChanged would never fire.
            cache.ItemCacheCleared += OnItemsCacheCleared;
        }

        /// <summary>
        /// The new entity is not persisted. Its Position is one past the highest among its
        /// siblings: root positions 1, 3 and 4 give 5, and an empty group gives 1. With a parent,
        /// the links are set both ways and the entity is added to the parent's in-memory
        /// Subclassifications, so later sibling positions see it before any Save.
        /// </summary>
        public FileClassification CreateNew(FileClassification parent)
        {
            var entity = new FileClassification();
            if (parent == null)
            {
                // Materialised once because the list is enumerated twice, by Any and by Max.
                var rootNodes = GetRootNodes().AsList();
                if (rootNodes.Any())
                {
                    entity.Position = rootNodes.Max(x => x.Position) + 1;
                }
                else
                {
                    entity.Position = 1;
                }
            }
            else
            {
                if (parent.Subclassifications.Any())
                {
                    entity.Position = parent.Subclassifications.Max(x => x.Position) + 1;
                }
                else
                {
                    entity.Position = 1;
                }
                entity.ParentId = parent.Id;
                entity.Parent = parent;
                parent.Subclassifications.Add(entity);
            }
            return entity;
        }

        /// <summary>
        /// Refuses and returns false while children exist, so no orphan nodes are left. The entity
        /// is removed from its parent's in-memory list before the persister runs, and the cache is
        /// cleared whatever the delete returns.
        /// </summary>
        public bool Delete(FileClassification fileClassification)
        {
            if (fileClassification.Subclassifications.Any())
                return false;
            if (fileClassification.Parent != null)
                fileClassification.Parent.Subclassifications.Remove(fileClassification);
            var result = persister.Delete(fileClassification);
            cache.ClearCache<FileClassification>();
            return result;
        }

        /// <summary>
        /// Only admins may move. The result is true unless fc holds the highest position among its
        /// siblings: with positions 1, 2 and 3, fc at 3 gives false. The comparison uses Id because
        /// root siblings come from the cache and may be different instances from fc.
        /// </summary>
        public bool CanMoveDown(FileClassification fc)
        {
            if (!userPermission.IsAdmin)
                return false;

            IList<FileClassification> group = fc.Parent == null ? GetRootNodes().AsList() : fc.Parent.Subclassifications;
            // An empty group, such as a root fc when the cache holds no roots, reports that no
            // move is possible.
            if (!group.Any())
                return false;
            return group.OrderByDescending(x => x.Position).First().Id != fc.Id;
        }

        /// <summary>
        /// Mirror of CanMoveDown: the result is false for admins only when fc holds the lowest
        /// position in its group.
        /// </summary>
        public bool CanMoveUp(FileClassification fc)
        {
            if (!userPermission.IsAdmin)
                return false;

            IList<FileClassification> group = fc.Parent == null ? GetRootNodes().AsList() : fc.Parent.Subclassifications;
            if (!group.Any())
                return false;
            return group.OrderBy(x => x.Position).First().Id != fc.Id;
        }

        /// <summary>
        /// Normalises duplicate positions, then swaps fc's position with that of the nearest higher
        /// sibling. Siblings at 1, 2 and 3 with fc at 2 end with fc at 3 and the other sibling at
        /// 2. The whole group is returned so that the caller can pass it to Save. Nothing is
        /// persisted here, and an empty result means nothing moved.
        /// </summary>
        public IEnumerable<FileClassification> MoveDown(FileClassification fc)
        {
            // With no parent, the siblings are the cached root nodes.
            IList<FileClassification> group = FixPositions(fc.Parent?.Subclassifications ?? GetRootNodes().AsList()).AsList();

            var nc = group.Where(x => x.Position > fc.Position).OrderBy(x => x.Position).FirstOrDefault();
            // The Equals guard keeps fc from swapping with itself.
            if (nc == null || fc.Equals(nc))
                return Enumerable.Empty<FileClassification>();
            var tempPos = fc.Position;
            fc.Position = nc.Position;
            nc.Position = tempPos;
            return group;
        }

        /// <summary>
        /// Same as MoveDown, but it picks the nearest lower sibling, so fc at 2 in 1, 2, 3 ends at
        /// 1.
        /// </summary>
        public IEnumerable<FileClassification> MoveUp(FileClassification fc)
        {
            IList<FileClassification> group = FixPositions(fc.Parent?.Subclassifications ?? GetRootNodes().AsList()).AsList();
            var nc = group.Where(x => x.Position < fc.Position).OrderByDescending(x => x.Position).FirstOrDefault();
            if (nc == null || fc.Equals(nc))
                return Enumerable.Empty<FileClassification>();
            var tempPos = fc.Position;
            fc.Position = nc.Position;
            nc.Position = tempPos;
            return group;
        }

        public bool Save(FileClassification fileClassification)
        {
            // The cache is cleared even if the save fails, so the next read reloads from the
            // persister.
            var result = persister.Save(fileClassification);
            cache.ClearCache<FileClassification>();
            return result;
        }

        /// <summary>
        /// Every item is attempted even after a failure. The result is false if any save failed and
        /// true for empty input. The cache is cleared once at the end, so the change event fires
        /// once per batch.
        /// </summary>
        public bool Save(IEnumerable<FileClassification> fileClassifications)
        {
            var isOk = true;
            foreach (var fc in fileClassifications)
            {
                if (!persister.Save(fc))
                    isOk = false;
            }
            cache.ClearCache<FileClassification>();
            return isOk;
        }

        public IEnumerable<FileClassification> GetAll()
        {
            // Sorting by ParentId, then Position, then Id gives a stable order even when positions
            // are duplicated.
            var entitysClasses = cache.Items<FileClassification>().OrderBy(fc => fc.ParentId).ThenBy(fc => fc.Position).ThenBy(fc => fc.Id).ToList();
            foreach (FileClassification fileClassification in entitysClasses)
            {
                // Overwrites the links on each cached instance. Children are ordered by Position
                // and then Id, which matches the tie-break FixPositions uses.
                fileClassification.Subclassifications =
                    entitysClasses
                        .Where(fc => fc.ParentId == fileClassification.Id)
                        .OrderBy(fc => fc.Position).ThenBy(fc => fc.Id)
                        .ToList();
                // A ParentId that matches no item, for example 0 for a root, leaves Parent null.
                fileClassification.Parent =
                    entitysClasses
                        .Where(fc => fc.Id == fileClassification.ParentId)
                        .FirstOrDefault();
            }
            return entitysClasses;
        }
        
        /// <summary>
        /// Concatenates the files of all nine file types. A type the user may not read adds
        /// nothing. ToList runs every query immediately instead of on later enumeration.
        /// </summary>
        public IEnumerable<File> GetAllFilesFor(FileClassification ce, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // Materialised once because the same sequence is passed to nine queries.
            attributesDefinitionsToLoad = attributesDefinitionsToLoad.AsList();
            return
                Enumerable.Empty<File>()
                   .Concat(GetFilesFor<ArticleFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<OccurrenceFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<ProductFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<RoomFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<RoomTemplateFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<RoomLevelFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<ResponsibilityFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<SystemFile>(ce, attributesDefinitionsToLoad))
                   .Concat(GetFilesFor<ProjectFile>(ce, attributesDefinitionsToLoad))
                   .ToList();
        }

        /// <summary>
        /// Maps an owning entity type to its file type. A null classification is routed to the
        /// uncategorized files service. Any other type fails at CaseDefaultFail. Passing null
        /// attributes means no extra attributes are loaded.
        /// </summary>
        public IEnumerable<File> GetFilesFor<TEntityType>(FileClassification ce) where TEntityType : ISupportFile
        {
            if (ce != null)
            {
                return new SimpleTypeSwitch<IEnumerable<File>>()
                    .Case<ProjectEntity>(() => GetFilesFor<ProjectFile>(ce, null))
                    .Case<Article>(() => GetFilesFor<ArticleFile>(ce, null))
                    .Case<Occurrence>(() => GetFilesFor<OccurrenceFile>(ce, null))
                    .Case<Product>(() => GetFilesFor<ProductFile>(ce, null))
                    .Case<Domain.System>(() => GetFilesFor<SystemFile>(ce, null))
                    .Case<Room>(() => GetFilesFor<RoomFile>(ce, null))
                    .Case<RoomTemplate>(() => GetFilesFor<RoomTemplateFile>(ce, null))
                    .Case<RoomLevel>(() => GetFilesFor<RoomLevelFile>(ce, null))
                    .Case<Responsibility>(() => GetFilesFor<ResponsibilityFile>(ce, null))
                    .CaseDefaultFail()
                    .Switch<TEntityType>();
            }
            else
            {
                return uncategorizedFilesService.GetFilesFor<TEntityType>();
            }
        }

        /// <summary>
        /// Gives the count attribute for each concrete file type. The base File type maps to the
        /// general count attribute, and any other type fails.
        /// </summary>
        public DbSelectAttributeDefinition GetFileCountAttribute<TFileEntity>() where TFileEntity : File
        {
            return new SimpleTypeSwitch<DbSelectAttributeDefinition>()
                .Case<ArticleFile>(() => FileClassificationMapper.GetArticleFileCountAttribute())
                .Case<OccurrenceFile>(() => FileClassificationMapper.GetOccurrenceFileCountAttribute())
                .Case<ProductFile>(() => FileClassificationMapper.GetProductFileCountAttribute())
                .Case<SystemFile>(() => FileClassificationMapper.GetSystemFileCountAttribute())
                .Case<RoomFile>(() => FileClassificationMapper.GetRoomFileCountAttribute())
                .Case<RoomTemplateFile>(() => FileClassificationMapper.GetRoomTemplateFileCountAttribute())
                .Case<RoomLevelFile>(() => FileClassificationMapper.GetRoomLevelFileCountAttribute())
                .Case<ProjectFile>(() => FileClassificationMapper.GetProjectFileCountAttribute())
                .Case<ResponsibilityFile>(() => FileClassificationMapper.GetResponsibilityFileCountAttribute())
                .Case<File>(() => FileClassificationMapper.GetFileCountAttribute())
                .CaseDefaultFail()
                .Switch<TFileEntity>();
        }

        /// <summary>
        /// Checks read permission first. It then resolves each requested attribute definition by
        /// StringId through the type's property mapper and runs the filtered query eagerly before
        /// casting to File.
        /// </summary>
        private IEnumerable<File> GetFilesFor<TFileEntity>(FileClassification ce, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad) where TFileEntity : File, ISupportFileFor, new()
        {
            if (!genericFileService.CanReadFilesOfType<TFileEntity>(userPermission))
                return Enumerable.Empty<File>();
            var attributesToLoad = Enumerable.Empty<AttributeDefinition>();
            var itemPropertyMapper = itemPropertyMapperFactory.Get<TFileEntity>();
            if (attributesDefinitionsToLoad != null)
                attributesToLoad = attributesDefinitionsToLoad.Select(def => itemPropertyMapper.GetPropertyRecursiveById(def.StringId));

            // The entity base name chooses which mapping table the filter reads.
            var filter = GetFilesRecursiveFilterForTableFor(ce, genericFileTypeService.EntityBaseNameFor<TFileEntity>());
            return dbItemMapperBuilderFactory.Get<TFileEntity>()
                .GetItems(attributesToLoad.AsList(), filter).ToList().Cast< File>();
        }

        /// <summary>
        /// Selects the files whose mapping row, in the table named entityName plus
        /// "_file_classification_map", points to any classification that
        /// file_classification_tree_helper lists as a child_id under fc. The result therefore
        /// covers exactly what that helper table records for fc.
        /// </summary>
        private DbFilter GetFilesRecursiveFilterForTableFor(FileClassification fc, string entityName)
        {
            var query = "fileid IN (SELECT fileid from " + entityName +
                        "_file_classification_map " +
                        "WHERE classification_id IN (" +
                        "SELECT child_id FROM file_classification_tree_helper WHERE parent_id = :id))";

            // The classification id is bound as the :id parameter, not written into the query
            // text.
            var paramDictionary = new ParamDictionary() {{"id", fc.Id}};

            return new DbFilter(query, paramDictionary);
        }

        private void OnItemsCacheCleared(Type entityType)
        {
            // Clears of other entity types are ignored.
            if (entityType == typeof(FileClassification))
                FileClassificationServiceContentChanged.Fire();
        }

        private IEnumerable<FileClassification> GetRootNodes()
        {
            // Either test is enough to count an item as a root: a null Parent or a ParentId of 0.
            return cache.Items<FileClassification>().Where(item => item.Parent == null || item.ParentId == 0); // not in db (0)
        }

        /// <summary>
        /// Renumbers only when positions repeat. Gaps such as 1, 3, 4 are all distinct and are left
        /// as they are.
        /// </summary>
        private IEnumerable<FileClassification> FixPositions(IEnumerable<FileClassification> fcGroup)
        {
            fcGroup = fcGroup.AsList();

            // fix positions in group ( 1,0,1,3 --> 1,2,3,4 )
            if (fcGroup.Select(x => x.Position).Distinct().Count() != fcGroup.Count())
            {
                // Ties are broken by Id: positions 2, 2, 5 on ids 7, 3, 9 become id 3 at 1, id 7
                // at 2 and id 9 at 3.
                var fixedPositions = fcGroup.OrderBy(item => item.Position).ThenBy(item => item.Id);
                // OrderBy buffers its source before yielding, so changing Position inside the loop
                // does not disturb the order being walked.
                fixedPositions.ForEach((item, i) => item.Position = i + 1);
                // ToList sorts again using the new positions, which follow the same order, so the
                // returned list matches the numbering.
                fcGroup = fixedPositions.ToList();
            }
            return fcGroup;
        }
    }
}
