/*
 * Looks up a Revit view by name; the result is empty when none is found.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public interface IGetViewByName
    {
        Maybe<View> TryGetViewByName(string name);
    }
}
