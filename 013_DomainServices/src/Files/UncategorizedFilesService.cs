/*
 * Finds files that have no classification, across every file type the current user is allowed to
 * read. Each type goes through GetFiles, which checks read permission through the generic file
 * service and looks up the type's entity base name. It then queries that type's items with a raw
 * SQL filter that excludes file ids present in the entity's classification map table.
 * GetAllUnCategorizedFiles gathers nine file types into one list, while GetFilesFor picks one file
 * type from an entity type and loads it without extra attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Files
{
    internal sealed class UncategorizedFilesService : IUncategorizedFilesService
    {
        private readonly IUserPermission userPermission;

        private readonly IGenericFileTypeService genericFileTypeService;

        private readonly IGenericFileService genericFileService;

        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        public UncategorizedFilesService(IUserPermission userPermission, IGenericFileTypeService genericFileTypeService, IGenericFileService genericFileService,
            IDbItemBuilderFactory itemMapperBuilderFactory, IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            this.userPermission = userPermission;
            this.genericFileTypeService = genericFileTypeService;
            this.genericFileService = genericFileService;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
        }

        public IList<File> GetAllUnCategorizedFiles(IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // A null argument is replaced by an empty list, so every GetFiles call below loads
            // files without extra attributes instead of failing on null.
            attributesDefinitionsToLoad = attributesDefinitionsToLoad?.AsList()
                ?? Enumerable.Empty<AttributeDefinition>().ToList();

            // Types the user may not read contribute nothing, so the result can be empty without
            // any error.
            var result = new List<File>();
            result.AddRange(GetFiles<ArticleFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<OccurrenceFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<ProductFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<RoomFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<RoomTemplateFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<RoomLevelFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<ProjectFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<SystemFile>(attributesDefinitionsToLoad));
            result.AddRange(GetFiles<ResponsibilityFile>(attributesDefinitionsToLoad));
            return result;
        }

        public IEnumerable<File> GetFilesFor<TEntityType>() where TEntityType : ISupportFile
        {
            // The entity type is mapped to its file type, e.g. Room to RoomFile; any type not
            // listed here goes to CaseDefaultFail.
            return new SimpleTypeSwitch<IEnumerable<File>>()
                .Case<ProjectEntity>(() => GetFiles<ProjectFile>(Enumerable.Empty<AttributeDefinition>()))
                .Case<Article>(() => GetFiles<ArticleFile>(Enumerable.Empty<AttributeDefinition>()))
                .Case<Occurrence>(() => GetFiles<OccurrenceFile>(Enumerable.Empty<AttributeDefinition>()))
                .Case<Product>(() => GetFiles<ProductFile>(Enumerable.Empty<AttributeDefinition>()))
                .Case<System>(() => GetFiles<SystemFile>(Enumerable.Empty<AttributeDefinition>()))
                .Case<Room>(() => GetFiles<RoomFile>(Enumerable.Empty<AttributeDefinition>()))
                .Case<RoomTemplate>(() => GetFiles<RoomTemplateFile>(Enumerable.Empty<AttributeDefinition>()))
                .Case<RoomLevel>(() => GetFiles<RoomLevelFile>(Enumerable.Empty<AttributeDefinition>()))
                .CaseDefaultFail()
                .Switch<TEntityType>("GetFilesFor");
        }

        private static DbFilter GetFilesFilterForTableWithoutClassification(string entityName)
        {
            // The entity base name is concatenated into the SQL, so for a base name article the
            // filter reads fileid NOT IN (SELECT fileid from article_file_classification_map),
            // keeping only files with no classification entry.
            return new DbFilter("fileid NOT IN (SELECT fileid from " + entityName + "_file_classification_map)");
        }

        private IEnumerable<TFile> GetFiles<TFile>(IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
            where TFile : File, ISupportFileFor, new()
        {
            // The permission check runs before the entity name lookup and the query, so types the
            // user cannot read are never queried.
            var canReadFilesGenerically = genericFileService.CanReadFilesOfType<TFile>(userPermission);
            if (!canReadFilesGenerically)
            {
                return Enumerable.Empty<TFile>();
            }

            var entityName = genericFileTypeService.EntityBaseNameFor<TFile>();
            var mapperBuilder = itemMapperBuilderFactory.Get<TFile>();
            var propertyMapper = itemPropertyMapperFactory.Get<TFile>();
            // Switch to honor as much as possible of the specification Attribute Extraction
            var propertiesToreturn = attributesDefinitionsToLoad.AsList();
            // An empty definition list is passed on unchanged; otherwise each definition is
            // replaced by the property the mapper resolves from its StringId, so only those
            // properties are requested.
            if (propertiesToreturn.Any())
            {
                propertiesToreturn = propertiesToreturn.Select(def => propertyMapper.GetPropertyRecursiveById(def.StringId)).AsList();
            }
            var filter = GetFilesFilterForTableWithoutClassification(entityName);
            return mapperBuilder.GetItems(propertiesToreturn, filter);
        }
    }
}
