/*
 * Gives access to the Revit document of the current command, and tells whether code is running
 * inside a command scope.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public delegate IRevitCommandData GetCurrentRevitCommandData();

    public interface ICurrentRevitCommandData
    {
        /// <summary>
        /// Check this before using Instance or UIDocument.
        /// </summary>
        bool InCommandScope { get; }
        IRevitCommandData Instance { get; }
        UIDocument UIDocument { get; }
    }

    public interface IRevitCommandData
    {
        Document Document { get; }
    }
}
