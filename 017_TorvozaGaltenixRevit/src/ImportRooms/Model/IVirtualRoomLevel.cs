namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    /// <summary>
    /// Declares the behavior of a basic information container for a level to be imported
    /// </summary>
    public interface IVirtualRoomLevel
    {
		/// <summary>
		/// Gets the ID of this level stored in revit database
		/// </summary>
		int? Id { get; }

		/// <summary>
		/// Gets the number of a level that is to be displayed on device (might contain only a part of revit number if has a parent)
		/// </summary>
		string No { get; }

		/// <summary>
		/// Gets the name that is to be displayed
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the full number of this level as it is stored in revit database (is equal to No if no parent exists)
		/// </summary>
		string FullNo { get; }

		/// <summary>
		/// Gets a value showing whether this node was created manually or it is imported data
		/// </summary>
		bool IsVirtualNode { get; }
	}
}
