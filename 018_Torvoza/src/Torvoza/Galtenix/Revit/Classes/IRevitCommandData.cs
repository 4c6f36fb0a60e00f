/*
 * Exposes the Revit Document a command works on.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public interface IRevitCommandData
    {
        Document Document { get; }
    }
}
