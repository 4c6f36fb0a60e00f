/*
 * Finds the Revit Space containing an element and returns it as a Maybe.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    public interface ISpacesProvider
    {
        Maybe<Space> DetermineSpaceContaining(Element instance);
    }
}
