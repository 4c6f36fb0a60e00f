using Integration.Concepts.ExternalDataSources.Rooms;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    /// <summary>
    /// A room wrapper; it adds no behaviour to the base.
    /// </summary>
    public class IfcSpaceOrRoom : IfcExternalObject, IExternalRoom
    {
        public IfcSpaceOrRoom(IfcObjectDefinition ifcObject)
            : base(ifcObject)
        {
        }
    }
}
