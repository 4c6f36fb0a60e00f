/*
 * An external item backed by a Revit element.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.Classes
{
	public interface IRevitExternalItem : IExternalItem, IReadOnlyExternalItem
    {
		Element Element { get; }
	}
}
