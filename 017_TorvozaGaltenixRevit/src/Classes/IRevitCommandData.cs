using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
	/// <summary>
	/// A generic interface which is used throughout Revit code
	/// </summary>
	public interface IRevitCommandData
	{
		/// <summary>
		/// Current document which is opened in Revit
		/// </summary>
		Document Document { get; }
	}
}
