using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	/// <summary>
	/// Declares behavior and contract of an item which is retrieved from an external data source
	/// and has to be linked with a revit element somehow
	/// </summary>
	public interface IImportedItem
	{
		/// <summary>
		/// Gets the name of a label which is shown on user's device
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the number of this item (exposed in code as a string for future fitness), may be stored in Revit database 
		/// </summary>
		string Number { get; }

		/// <summary>
		/// Gets a list of level definitions of a room read from an external data source
		/// This means that a value of an attribute that defines a level is split by some character into several strings and the order is kept.
		/// This interface is intended to be used as a container with provided order saved, thus you can determine a node starting a room
		/// </summary>
		IList<IRoomLevelImportInfo> LevelReferences { get; }
	}
}
