using Integration.Concepts.ExternalDataSources.Rooms;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    /// <summary>
    /// A room wrapper: as for the IFC file's rooms, the LongName of a spatial element is the room
    /// name and the IFC Name is the room number.
    /// </summary>
    public class IfcSpaceOrRoom : IfcExternalObject, IExternalRoom
    {
        public IfcSpaceOrRoom(IfcObjectDefinition ifcObject)
            : base(ifcObject)
        {
        }

        public string Name => (IfcObject as IfcSpatialStructureElement)?.LongName;

        public string Number => IfcObject.Name;
    }
}
