/*
 * Callback that hands over the items currently selected in a list.
 */
using System.Collections.Generic;
namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
	/// <summary>
	/// The `in` modifier makes the delegate contravariant, so a handler written for a base item
	/// type can be assigned where a derived item type is expected.
	/// </summary>
	public delegate void SelectionChangedDelegate<in TListItem>( IEnumerable<TListItem> selection ) where TListItem : class;
}
