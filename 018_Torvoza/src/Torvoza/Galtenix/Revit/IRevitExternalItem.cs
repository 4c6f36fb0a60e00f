/*
 * Lets callers reach the underlying Revit element without knowing its concrete type.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit
{
    public interface IRevitExternalItem
    {
        Element RevitBaseElement { get; }
    }
}
