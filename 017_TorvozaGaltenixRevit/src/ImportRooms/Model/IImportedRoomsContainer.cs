namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	using System.Collections.Generic;

	/// <summary>
	/// Declares the behavior of a container for items imported from an external data source which define level properties of a revit room
	/// </summary>
	public interface IImportedRoomsContainer : IImportedLevelUnit
	{
		/// <summary>
		/// Gets all the items placed in this container which are rooms
		/// </summary>
		IEnumerable<IImportedItem> ImportedRooms { get; }
	}
}
