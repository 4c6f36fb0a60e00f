/*
 * Loads a system's files by turning the requested attribute definitions into SystemFile properties
 * and querying through the mapper builder with the system's own FilesFilter. The SystemFile
 * property mapper is fetched once, at construction, and every call reuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.File
{
	public class SystemFileService : ISystemFileService
	{
		private readonly IDbItemMapperBuilder<SystemFile> systemFileMapperBuilder;
		private readonly IItemPropertyMapper systemFilePropertyMapper;

		public SystemFileService(IDbItemMapperBuilder<SystemFile> systemFileMapperBuilder, IItemPropertyMapperFactory propertyMapperFactory)
		{
			this.systemFileMapperBuilder = systemFileMapperBuilder;
			systemFilePropertyMapper = propertyMapperFactory.Get(typeof(SystemFile));
		}

		public IEnumerable<Domain.File> GetFilesFor(System system, IList<AttributeDefinition> attributesDefinitionsToLoad)
		{
			// A null system throws ArgumentNullException before any mapping or query.
			ThrowIfNoSystem(system);

			// Each definition is looked up by its StringId, so the property list keeps the order
			// of the input.
			var prop = attributesDefinitionsToLoad.Select(def => systemFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
			return systemFileMapperBuilder.GetItems(prop, system.FilesFilter);
		}

		private static void ThrowIfNoSystem(System system)
		{
			if (system == null) throw new ArgumentNullException("system");
		}
	}
}
