/*
 * Treats one or more IFC object definitions as a single node of a spatial tree. The node exposes a
 * display name, a class name, its direct child spaces as rooms, and its child structures. Each
 * read of the child properties walks IsDecomposedBy one level down and builds new wrappers, so the
 * tree is explored on demand rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using Integration.Ifc.Model;
using Infrastructure.Extensions;
using Ifc.Base.IfcClasses;
using Ifc.Base;
using IExProperty = Ifc.Base.IExProperty;

namespace Integration.Ifc.Room
{
    [System.CLSCompliant(false)]
    public class IfcSpatialStructure : ManyIfcExternalObjects, IExternalSpatialStructure
    {
        public IfcSpatialStructure(IEnumerable<IfcObject> ifcObjects) : base(ifcObjects)
        {
            // First() throws InvalidOperationException on an empty sequence, so any built instance
            // holds at least one object, and ObjectType reflects only that first one.
            var firstIfcObject = IfcObjects.First();
            ObjectType = firstIfcObject.ClassName;
        }

        /// <summary>
        /// Takes the first non-empty value of Name, then Description, then ClassName. For example,
        /// a storey with no name and no description reports its class name.
        /// </summary>
        public string Name
        {
            get
            {
                var firstIfcObject = IfcObjects.First();
                var spatialStructureName = (string)firstIfcObject.Name;
                if (!string.IsNullOrEmpty(spatialStructureName))
                    return spatialStructureName;
                var spatialStructureDescription = (string)firstIfcObject.Description;
                if (!string.IsNullOrEmpty(spatialStructureDescription))
                    return spatialStructureDescription;

                return firstIfcObject.ClassName;
            }
        }

        public string ObjectType { get; }

        public IEnumerable<IExternalRoom> Rooms
        {
            get
            {
                // Only direct children are returned, not spaces nested deeper. IfcSpace passes
                // both OfType filters because it derives from IfcSpatialStructureElement in the
                // IFC schema.
                return IfcObjects.OfType<IfcSpatialStructureElement>()
                    .SelectMany(o => GetChildren(o).OfType<IfcSpace>())
                    .Select(o => new IfcRoom(o));
            }
        }

        public IList<IExternalSpatialStructure> SpatialChildren
        {
            get
            {
                // Grouping by Name merges same-named children of different parents into one node.
                // For example, two buildings that each have a storey "Level 1" yield a single
                // "Level 1" child that holds both storeys.
                var spatialChildren = IfcObjects.SelectMany(o => GetChildren(o))
                    .Where(o => !(o is IfcSpace))
                    .GroupBy(x => x.Name)
                    .Select(g => new IfcSpatialStructure(g)).Cast<IExternalSpatialStructure>();
                return spatialChildren.AsList();
            }
        }

        public List<IExProperty> AllExProperties
        {
            get
            {
                if (IfcObjects.IsNullOrEmpty())
                {
                    return new List<IExProperty>();
                }

                var firstIfcObject = IfcObjects.First();
                // Properties are taken from the first object only; other objects in the group add
                // none.
                return firstIfcObject.GetAllProperties();
            }
        }

        private static IEnumerable<IfcSpatialStructureElement> GetChildren(IfcObjectDefinition e) =>
            e.IsDecomposedBy.SelectMany(d => d.RelatedObjects).OfType<IfcSpatialStructureElement>();
    }
}
