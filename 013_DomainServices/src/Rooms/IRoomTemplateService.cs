/*
 * Declares RoomTemplate copying, batch delete, save and convert, and copying room data into a
 * template from another template or from a room.
 */
using System.Collections.Generic;

namespace Domain.Services.Rooms
{
	public interface IRoomTemplateService
	{
		RoomTemplate Copy ( RoomTemplate original );
		bool Delete ( IEnumerable<RoomTemplate> roomTemplates );
		bool Save ( IEnumerable<RoomTemplate> roomTemplates );
		/// <summary>
		/// Takes an IConversionTypeOption, the type that GetConversionTypeOptions lists for a
		/// template.
		/// </summary>
		bool Convert(IEnumerable<RoomTemplate> roomTemplates, IConversionTypeOption type);
		bool CopyRoomDataFromTemplateToTemplate(RoomTemplate sourceRoomTemplate, RoomTemplate targetRoomTemplate);
		bool CopyRoomDataFromRoomToTemplate(Room sourceRoom, RoomTemplate targetRoomTemplate);
		IEnumerable<IConversionTypeOption> GetConversionTypeOptions(RoomTemplate roomTemplate);
	}
}
