/*
 * Adapts a Revit MEP space to the same space source interface that RoomProxy implements, so a
 * space can be read the same way as a room. Properties read straight from the wrapped space. Each
 * method passes the space as the first argument to a RevitUtils helper.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SpaceProxy : ISpaceSource
    {
        private readonly Space origin;

        public SpaceProxy(Space origin)
        {
            // No null check is made, and every property reads from this space, so it must be set.
            this.origin = origin;
        }

        public string Name => origin.Name;
        public string Number => origin.Number;
        public ElementId LevelId => origin.LevelId;
        public Level UpperLimit => origin.UpperLimit;
        public double BaseOffset => origin.BaseOffset;
        public double LimitOffset => origin.LimitOffset;
        public Autodesk.Revit.DB.Location Location => origin.Location;
        public Document Document => origin.Document;

        public void CopyPropertyValues(Space spaceToUpdate,
                                       IExternalAttributeDefinition externalAttributeDefinition)
        {
            // Passes the wrapped space first and spaceToUpdate second, with a single attribute
            // definition. The next overload takes separate from and to definitions.
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, externalAttributeDefinition);
        }

        public void CopyPropertyValues(Space spaceToUpdate,
                                       IExternalAttributeDefinition fromAttributeDefinition,
                                       IExternalAttributeDefinition toAttributeDefinition)
        {
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, fromAttributeDefinition, toAttributeDefinition);
        }

        public object GetElementKeyValue(Document document,
                                         IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // The document comes from the caller rather than from the wrapped space's own
            // Document.
            return RevitUtils.GetElementKeyValue(document, origin, externalAttributeKeyDefinition);
        }
    }
}
