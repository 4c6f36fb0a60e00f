/*
 * Loads a room's files by turning the requested attribute definitions into RoomFile properties and
 * querying through the mapper builder with the room's own FilesFilter. The RoomFile property
 * mapper is fetched once, at construction, and every call reuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.File;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.File
{
	public class RoomFileService : IRoomFileService
	{
		private readonly IDbItemMapperBuilder<RoomFile> roomFileMapperBuilder;
		private readonly IItemPropertyMapper roomFilePropertyMapper;

		public RoomFileService(IDbItemMapperBuilder<RoomFile> roomFileMapperBuilder, IItemPropertyMapperFactory propertyMapperFactory)
		{
			this.roomFileMapperBuilder = roomFileMapperBuilder;
			roomFilePropertyMapper = propertyMapperFactory.Get(typeof(RoomFile));
		}

		public IEnumerable<RoomFile> GetFilesFor(Room room, IList<AttributeDefinition> attributesDefinitionsToLoad)
		{
			// A null room throws ArgumentNullException naming room before any mapping or query.
			ThrowIfNoArticle(room);

			// Each definition is looked up by its StringId, so the property list keeps the order
			// of the input.
			var prop = attributesDefinitionsToLoad.Select(def => roomFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
			return roomFileMapperBuilder.GetItems(prop, room.FilesFilter);
		}

		private static void ThrowIfNoArticle(Room room)
		{
			if (room == null) throw new ArgumentNullException("room");
		}
	}
}
