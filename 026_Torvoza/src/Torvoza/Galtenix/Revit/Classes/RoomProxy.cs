/*
 * Adapts a Revit room to the space source interface that SpaceProxy also implements, so rooms and
 * spaces can be handled by the same code. Each property reads straight from the wrapped room. Each
 * method passes the room as the first argument to a RevitUtils helper, followed by the caller's
 * arguments.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomProxy : ISpaceSource
    {
        private readonly Room origin;

        public RoomProxy(Room origin)
        {
            // No null check is made, and every property reads from this room, so it must be set.
            this.origin = origin;
        }

        public string Number => origin.Number;
        public Autodesk.Revit.DB.Location Location => origin.Location;
        public ElementId LevelId => origin.LevelId;
        public string Name => origin.Name;
        public Level UpperLimit => origin.UpperLimit;
        public double BaseOffset => origin.BaseOffset;
        public double LimitOffset => origin.LimitOffset;
        public Document Document => origin.Document;

        public void CopyPropertyValues(Autodesk.Revit.DB.Mechanical.Space spaceToUpdate,
                                       IExternalAttributeDefinition externalAttributeDefinition)
        {
            // Passes the room first and spaceToUpdate second, with a single attribute definition.
            // The next overload takes separate from and to definitions instead.
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, externalAttributeDefinition);
        }

        public void CopyPropertyValues(Autodesk.Revit.DB.Mechanical.Space spaceToUpdate,
                                       IExternalAttributeDefinition fromAttributeDefinition,
                                       IExternalAttributeDefinition toAttributeDefinition)
        {
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, fromAttributeDefinition, toAttributeDefinition);
        }

        public object GetElementKeyValue(Document document,
                                         IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // Passes the caller's document alongside the room, so the document used for the key
            // can differ from the one the room belongs to.
            return RevitUtils.GetElementKeyValue(document, origin, externalAttributeKeyDefinition);
        }
    }
}
