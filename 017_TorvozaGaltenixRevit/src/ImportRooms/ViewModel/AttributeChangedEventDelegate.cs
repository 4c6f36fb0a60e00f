using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
	/// <summary>
	/// Declares a prototype of an event that is raised when another item is selected as a key attribute
	/// </summary>
	public delegate void AttributeChangedEventDelegate(IExternalAttributeDefinition from, IExternalAttributeDefinition to);

	/// <summary>
	/// Declares a prototype of an event that is raised when setting changes
	/// </summary>
	public delegate void NotifyEventDelegate();
}
