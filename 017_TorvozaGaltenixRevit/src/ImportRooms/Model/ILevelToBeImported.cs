namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	using System.Collections.Generic;

	/// <summary>
	/// Contains data for a single database level
	/// </summary>
	public interface ILevelToBeImported
	{
		/// <summary>
		/// Gets the definition of this database level
		/// </summary>
		RoomLevelGraphNode LevelDefinition { get; }

		/// <summary>
		/// Gets a list of rooms, which must be placed on corresponding floor level to import
		/// </summary>
		IEnumerable<ImportRoom> RoomsToBeImported { get; }
	}
}
