/*
 * Adds an extension that converts a Revit element's UniqueId into an IFC GUID through a shared
 * converter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit
{
    public static class IfcGuid
    {
        public static string ToIfcGuid(this Element element)
        {
            // global:: makes Infrastructure resolve from the root namespace, not from one nested
            // under Torvoza.
            return global::Infrastructure.Integration.IfcGuid.RevitElementUniqueIdToIfcGuid(element.UniqueId);
        }
    }
}
