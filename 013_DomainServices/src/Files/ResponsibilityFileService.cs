/*
 * Creates responsibility files and queries them by responsibility or by classification. Both
 * Create overloads let the base class build the file. One attaches classifications and, when
 * article rights are restricted by responsibility, the current user's first limited
 * responsibility; the other takes the first given responsibility. GetFilesFor maps attribute
 * definitions through the ResponsibilityFile mapper resolved once in the constructor.
 * GetUnlinkedFiles joins two SQL filters and passes no attribute definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Domain.Services.Responsibilities;

namespace Domain.Services.Files
{
    public class ResponsibilityFileService : AbstractFileServiceBase, IResponsibilityFileService
    {
        private readonly IResponsibilityService responsibilityService;
        private readonly IDbItemBuilder<ResponsibilityFile> itemMapperBuilder;
        private readonly IItemPropertyMapper propertyMapper;

        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResponsibilityFileService"/> class.
        /// </summary>
        public ResponsibilityFileService(IResponsibilityService responsibilityService,
            IDbItemBuilder<ResponsibilityFile> itemMapperBuilder, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.responsibilityService = responsibilityService;
            this.itemMapperBuilder = itemMapperBuilder;
            // The ResponsibilityFile mapper is resolved once here and reused by GetFilesFor.
            propertyMapper = propertyMapperFactory.Get<ResponsibilityFile>();
        }


        #endregion

        public ResponsibilityFile Create(string name, string path, IEnumerable<FileClassification> fileClassifications)
        {
            var result = Create<ResponsibilityFile>(name, path);

            if (responsibilityService.IsArticleRightsRestrictedByResponsibility())
            {
                // FirstOrDefault leaves Responsibility null when the current user has no limited
                // responsibilities; without the restriction it is not set at all.
                result.Responsibility = responsibilityService.GetLimitedResponsibilitiesForCurrentUser().FirstOrDefault();
            }

            // Classifications are attached after the responsibility is decided, whichever branch
            // was taken.
            result.Classifications.AddRangeUnique(fileClassifications);
            return result;
        }

        public ResponsibilityFile Create(string name, string path, IEnumerable<Responsibility> entities)
        {
            entities.ThrowIfNullOrEmpty("entities");
            // Only the first responsibility is used; any further entries are ignored.
            var responsibility = entities.FirstOrDefault();
            responsibility.ThrowIfNull("Exactly one responsible allows");
            var result = Create<ResponsibilityFile>(name, path);
            result.Responsibility = responsibility;
            return result;            
        }

        #region Methods

        /// <summary>
        /// Returns all ResponsibilityFiles for a responsibility
        /// </summary>
        public IEnumerable<ResponsibilityFile> GetFilesFor(Responsibility responsibility, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            responsibility.ThrowIfNull("responsibility");
            // Each definition is looked up by StringId in the ResponsibilityFile mapper. The query
            // then uses the filter built from the given responsibility.
            var attDef = attributesDefinitionsToLoad.Select(def => propertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
            return itemMapperBuilder.GetItems(attDef, ResponsibilityFileFilters.FilterByResponsibility(responsibility));
        }

        /// <summary>
        /// Returns all files classified by the passed classification which are not linked to any project
        /// </summary>
        /// <param name="ce">Classification</param>
        public IEnumerable<File> GetUnlinkedFiles(FileClassification ce)
        {
            // This function returns all Responsibility Files which are classified by the passed classification and not linked to any project
            var filterSql = String.Format(@"fileid IN (SELECT fileid from project_file_classification_map WHERE classification_id IN (SELECT child_id FROM file_classification_tree_helper WHERE parent_id = :id))");
            // The :id placeholder is bound to the classification's Id, so a null ce throws here on
            // ce.Id. This filter keeps files mapped to any classification listed as a child of ce
            // in the tree helper table.
            var filterParams = new ParamDictionary { { "id", ce.Id } };
            var filesFilter = new DbFilter(filterSql, filterParams);

            // This second filter drops files that appear in project_file_map, that is, files
            // linked to a project.
            var filterNoProject = new DbFilter("fileid NOT IN (SELECT fileid FROM project_file_map)");

            // Both filters are joined with And, so a file must match the classification and have
            // no project link. This GetItems overload takes no attribute definitions.
            return itemMapperBuilder.GetItems(DbFilter.And(filesFilter, filterNoProject));
        }
                



        #endregion
    }
}
