namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	/// <summary>
	/// Contains basic information of an entity that may be imported from an external data source but is not an item by itself
	/// </summary>
	public interface IImportedLevelUnit
	{
		/// <summary>
		/// Gets the name displayed on device
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the number, may be stored in a revit database - FLOOR, GROUP_POS
		/// </summary>
		string Number { get; }

		/// <summary>
		/// Gets the parent level unit, if container is nested into another one, otherwise null
		/// </summary>
		IImportedLevelUnit ParentLevelUnit { get; }
	}
}
