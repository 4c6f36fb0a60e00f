/*
 * Declares retrieval of RoomTemplates for a given equipment list type id.
 */
using System.Collections.Generic;

namespace Domain.Services.Rooms
{
	public interface IRoomTemplatesWithItemList
	{
		IEnumerable<RoomTemplate> GetAllWithItemList ( int equipmentListTypeId );
	}
}
