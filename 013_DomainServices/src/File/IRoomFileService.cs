/*
 * Fetches the room files of a room, loading only the given attribute definitions.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.File
{
	public interface IRoomFileService
	{
		IEnumerable<RoomFile> GetFilesFor(Room room, IList<AttributeDefinition> attributesDefinitionsToLoad);
	}
}
