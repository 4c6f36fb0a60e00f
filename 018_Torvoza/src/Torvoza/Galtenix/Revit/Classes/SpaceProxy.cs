/*
 * Adapts a Revit Space to ISpaceSource with the same pass-through members as RoomProxy, so a space
 * can serve as the source when values are copied into another Space. Each property reads the
 * wrapped space live on every access. The copy and key lookups go through the same RevitUtils
 * calls, with the space itself as the origin element.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SpaceProxy : ISpaceSource
    {
        private readonly Space origin;

        public SpaceProxy(Space origin)
        {
            // A null space is accepted here and only throws NullReferenceException when a member
            // is first used.
            this.origin = origin;
        }

        public String Name
        {
            get { return origin.Name; }
        }

        public String Number
        {
            get { return origin.Number; }
        }

        public ElementId LevelId
        {
            get { return origin.LevelId; }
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

        public Location Location
        {
            get { return origin.Location; }
        }

        public Document Document
        {
            get { return origin.Document; }
        }

        /// <summary>
        /// Copies the value of one attribute definition from the wrapped space onto spaceToUpdate.
        /// </summary>
        public void CopyPropertyValues(Space spaceToUpdate,
            IExternalAttributeDefinition externalAttributeDefinition)
        {
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, externalAttributeDefinition);
        }

        /// <summary>
        /// Maps the value from fromAttributeDefinition on the wrapped space to
        /// toAttributeDefinition on the target space.
        /// </summary>
        public void CopyPropertyValues(Space spaceToUpdate,
            IExternalAttributeDefinition fromAttributeDefinition, IExternalAttributeDefinition toAttributeDefinition)
        {
            RevitUtils.CopyPropertyValues(origin, spaceToUpdate, fromAttributeDefinition, toAttributeDefinition);
        }

        /// <summary>
        /// Reads the key in the document passed in, which need not be origin.Document.
        /// </summary>
        public object GetElementKeyValue(Document document, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return RevitUtils.GetElementKeyValue(document, origin, externalAttributeKeyDefinition);
        }
    }

}
