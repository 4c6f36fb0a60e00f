/*
 * Describes one list entry that wraps a Revit MEP system, exposes its display texts and grouping
 * label, and can be turned into a view model linking it to a stored domain system.
 */
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
	public interface ISystemContainer
	{
		string UniqueId { get; }
		string Label { get; }
		string Description { get; }
		string GroupLabel { get; }
		Autodesk.Revit.DB.MEPSystem System { get; }
		/// <summary>
		/// Pairs this Revit system with the given database system.
		/// </summary>
		LinkedSystemViewModel AsLinkedTo( global::Domain.System systemInDb );
	}
}
