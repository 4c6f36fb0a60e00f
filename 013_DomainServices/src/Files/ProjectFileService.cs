/*
 * Creates project files and loads the files of a project. Create accepts at most one project
 * entity before the base class builds the file and attaches it. GetFilesFor maps the requested
 * attribute definitions onto ProjectFile properties and queries ProjectFile items with the
 * project's files filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using Infrastructure.ORM.Internal;

namespace Domain.Services.Files
{
    internal sealed class ProjectFileService : AbstractFileServiceBase, IProjectFileService
    {
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFileService"/> class.
        /// </summary>
        public ProjectFileService(IDbItemBuilderFactory dbItemMapperBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        public ProjectFile Create(string name, string path, IEnumerable<ProjectEntity> entities)
        {
            // Count enumerates entities here, and AddRangeUnique enumerates them again. An empty
            // sequence passes this check, two or more throw ArgumentException, and a null sequence
            // makes Count throw ArgumentNullException.
            if (entities.Count() > 1)
                throw new ArgumentException("Only one project can be assigned to ProjectFile", "entities");

            var result = Create<ProjectFile>(name, path);
            result.Projects.AddRangeUnique(entities);
            return result;           
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns all ProjectFiles for a project
        /// </summary>
        public IEnumerable<ProjectFile> GetFilesFor(IProject project, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            // Project is not checked for null here. The ProjectFile mapper is fetched from the
            // factory once per definition, and ToList finishes all lookups before the query runs.
            var attDef = attributesDefinitionsToLoad.Select(def => propertyMapperFactory.Get<ProjectFile>().GetPropertyRecursiveById(def.StringId)).ToList();

            return dbItemMapperBuilderFactory.Get<ProjectFile>()
                .GetItems(attDef, ProjectFilters.FilesFilter(project));
        }




        #endregion
    }
}
