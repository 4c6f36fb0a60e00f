using System.Collections.Generic;

namespace Domain.Services.Rooms
{
	/// <summary>
	/// Service to switch a <see cref="Room"/> on a <see cref="RoomTemplate"/>.
	/// </summary>
	public interface ISwitchTemplateService
	{
		bool SwitchTemplate ( IEnumerable<Room> rooms, RoomTemplate template );
		/// <summary>
		/// The overload without options leaves the switch settings to the implementation.
		/// </summary>
		bool SwitchTemplate ( IEnumerable<Room> rooms, RoomTemplate template, SwitchTemplateOptions options );
	}
}
