namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	using Torvoza.Galtenix.Addins.Classes;

	/// <summary>
	/// Declares the behaviors of an object which is able to hold other attributes
	/// </summary>
	public interface IFunctionLevelAttributeContainer
	{
		/// <summary>
		/// Gets the instance that defines ID of a function level to be used as a key value
		/// </summary>
		IExternalAttributeDefinition KeyAttribute { get; }
		/// <summary>
		/// Chooses whether number, name or both form the level string.
		/// </summary>
		RoomLevelAttributeImportOptions SeparateNumberAndNameMode { get; }
		/// <summary>
		/// Placed between number and name when the mode is NumberAndName.
		/// </summary>
		string NumberAndNameSeparator { get; }
	}
}
