using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    /// <summary>
    /// Provides with rooms that contain elements
    /// </summary>
    public interface IRoomsProvider
    {
        /// <summary>
        /// An empty Maybe means no room contains the element.
        /// </summary>
        Maybe<Room> DetermineRoomContaining(Element instance);
    }
}
