namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	/// <summary>
	/// Declares the behavior of a container which holds number and name of a level
	/// </summary>
    public interface IRoomLevelImportInfo
    {
		/// <summary>
		/// Gets the name of this level (may only be a fraction of a full revit level name)
		/// </summary>
        string Name { get; }

		/// <summary>
		/// Gets the number of this level (may only be a fraction of a full revit level number)
		/// </summary>
        string Number { get; }
    }
}
