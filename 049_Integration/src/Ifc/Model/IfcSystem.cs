/*
 * Wraps an IFC system and lists the GlobalIds of the objects it groups.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.ExternalDataSources.Systems;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    public class IfcSystem : IfcExternalObject, IExternalSystem
    {
        public IfcSystem(IfcObjectDefinition ifcObject)
            : base(ifcObject)
        {
        }

        public IEnumerable<string> GetRelatedObjectsGlobalIds()
        {
            // Throws InvalidCastException for an object that is not a system; a system with no
            // grouping relation returns null, not an empty list.
            var ifcGroup = (Torvoza.Edm.IfcClasses.IfcSystem) IfcObject;
            var relAssigns = ifcGroup.IsGroupedBy;
            return relAssigns?.RelatedObjects.Select(o => o.GlobalId.ToString());
        }
    }
}
