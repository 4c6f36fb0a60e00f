namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	/// <summary>
	/// Declares possible values for level assignment options to be used when importing external data source
	/// </summary>
	public enum RoomLevelAttributeImportOptions
	{
		/// <summary>
		/// Only number of a level will be used in result string
		/// </summary>
		NumberOnly,

		/// <summary>
		/// Only name value will be used when creating the name of a level
		/// </summary>
		NameOnly,

		/// <summary>
		/// A concatenated string which is compound of a number, separator and name (in that order) will be generated
		/// </summary>
		NumberAndName,
	}
}
