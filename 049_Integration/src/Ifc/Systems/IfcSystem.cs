/*
 * Wraps an IFC system as an external system and reports the GlobalIds linked to it. Both public
 * methods cast the wrapped object to the IFC system class, which throws if it is some other
 * definition. Both return null rather than an empty sequence when the system has no grouping
 * relation.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Ifc.Base.IfcClasses;
using Integration.Concepts.ExternalDataSources.Systems;

namespace Integration.Ifc.Systems
{
    [System.CLSCompliant(false)]
    public class IfcSystem : Model.IfcExternalObject, IExternalSystem
    {
        public IfcSystem(IfcObjectDefinition ifcObject) : base(ifcObject)
        { }

        public IEnumerable<string> GetRelatedObjectsGlobalIds()
        {
            var groups = ((global::Ifc.Base.IfcClasses.IfcSystem)IfcObject).IsGroupedBy;
            return groups?.RelatedObjects.Select(o => o.GlobalId.ToString());
        }

        public IEnumerable<string> GetRelatedCompontntsContaindInRoomGlobalIds()
        {
            var groups = ((global::Ifc.Base.IfcClasses.IfcSystem)IfcObject).IsGroupedBy;
            var produktionList = groups?.RelatedObjects.OfType<IfcElement>();

            // Each grouped element is mapped to the GlobalId of its room. Distinct then collapses
            // elements that share the same room.
            var globalIdRelComponentsInRoom = produktionList?.Select(o =>
                 GetRoom(o)?.GlobalId.ToString()).Distinct().IgnoreNulls();

            return globalIdRelComponentsInRoom;
        }

        private static IfcSpace GetRoom(IfcElement o)
        {
            // Only the first containment relation is considered. A containing structure that is
            // not an IfcSpace, or no containment at all, gives null.
            return o.ContainedInStructure.FirstOrDefault()?.RelatingStructure as IfcSpace;
        }

    }
}
