/*
 * Creates SystemFile objects linked to one or more systems and loads a system's files with a
 * chosen set of attribute properties. The property mapper for SystemFile is resolved once in the
 * constructor and reused to turn attribute definitions into properties for the query.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Attribute;
using Infrastructure.Extensions;

namespace Domain.Services.Files
{
    public class SystemFileService : AbstractFileServiceBase, ISystemFileService, IAbstractFileFactory<System, SystemFile>
    {
        private readonly IDbItemBuilder<SystemFile> systemFileMapperBuilder;
        private readonly IItemPropertyMapper systemFilePropertyMapper;

        public SystemFileService(IDbItemBuilder<SystemFile> systemFileMapperBuilder, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.systemFileMapperBuilder = systemFileMapperBuilder;
            systemFilePropertyMapper = propertyMapperFactory.Get(typeof(SystemFile));
        }

        #region IAbstractFileFactory

        public SystemFile Create(string name, string path, IEnumerable<System> entities)
        {
            // Materializing the sequence once lets it be checked and then added without
            // enumerating it twice; a null sequence throws ArgumentNullException here, before the
            // emptiness check.
            var systemList = entities.ToList();
            ThrowIfNoSystems(systemList);

            var file = Create<SystemFile>(name, path);
            file.Systems.AddRangeUnique(systemList);
            return file;
        }

        #endregion

        public IEnumerable<File> GetFilesFor(System system, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            system.ThrowIfNull("system");

            // Each definition's StringId is resolved to a SystemFile property so only those
            // properties are requested, and the system's FilesFilter selects which rows are
            // returned.
            var propertiesToreturn = attributesDefinitionsToLoad.Select(def => systemFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
            return systemFileMapperBuilder.GetItems(propertiesToreturn, system.FilesFilter);
        }

        private static void ThrowIfNoSystems(IEnumerable<System> systems)
        {
            if (systems == null || !systems.Any())
            {
                throw new ArgumentException("No systems passed", "systems");
            }
        }
    }
}
