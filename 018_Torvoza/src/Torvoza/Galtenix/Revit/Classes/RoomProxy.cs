/*
 * Adapts a Revit Room to ISpaceSource by passing every property through to the wrapped room at
 * each access, with nothing cached. The copy methods push values from the room onto a target Space
 * through RevitUtils, either with one attribute definition or with separate source and target
 * definitions. Room and space sources can then be handled the same way by callers of ISpaceSource.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomProxy : ISpaceSource
    {

        private readonly Room origin;

        /// <summary>
        /// The room is not checked for null here; a null room only fails with
        /// NullReferenceException when a member is first used.
        /// </summary>
        public RoomProxy(Room origin)
        {
            this.origin = origin;
        }

        public string Number
        {
            get { return origin.Number; }
        }
        public Location Location
        {
            get { return origin.Location; }
        }

        public ElementId LevelId
        {
            get { return origin.LevelId; }
        }

        public string Name
        {
            get { return origin.Name; }
        }

        public Level UpperLimit
        {
            get { return origin.UpperLimit; }
        }

        public double BaseOffset
        {
            get { return origin.BaseOffset; }
        }

        public double LimitOffset
        {
            get { return origin.LimitOffset; }
        }


        public Document Document
        {
            get { return origin.Document; }
        }

        /// <summary>
        /// Uses the same attribute definition on both sides to copy the room's value onto the
        /// space.
        /// </summary>
        public void CopyPropertyValues(Space spaceToUpdate,
            IExternalAttributeDefinition externalAttributeDefinition)
        {
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, externalAttributeDefinition);
        }

        /// <summary>
        /// Reads the room's value through fromAttributeDefinition and writes it to the space
        /// through toAttributeDefinition, so differently named attributes can be mapped.
        /// </summary>
        public void CopyPropertyValues(Space spaceToUpdate,
            IExternalAttributeDefinition fromAttributeDefinition, IExternalAttributeDefinition toAttributeDefinition)
        {
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, fromAttributeDefinition, toAttributeDefinition);
        }

        /// <summary>
        /// Takes the document as a parameter instead of using origin.Document, so the caller
        /// decides which document the key is read in.
        /// </summary>
        public object GetElementKeyValue(Autodesk.Revit.DB.Document document, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return RevitUtils.GetElementKeyValue(document, origin, externalAttributeKeyDefinition);
        }
    }
 
}
