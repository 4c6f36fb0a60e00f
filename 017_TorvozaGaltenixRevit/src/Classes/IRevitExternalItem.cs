using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
	/// <summary>
	/// Declares an item, associated with a revit element
	/// </summary>
	public interface IRevitExternalItem : IExternalItem
	{
		/// <summary>
		/// Revit element, associated with this item. Note that element may not be defined explicitly as the instance of this interface may be placed in an object of different type
		/// </summary>
		Element RevitBaseElement { get; }
	}
}
