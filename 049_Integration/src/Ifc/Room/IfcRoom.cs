/*
 * Presents an IFC spatial element as an external room, with LongName as the room name and Name as
 * the room number.
 */
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Ifc.Model;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc.Room
{
    [System.CLSCompliant(false)]
    public class IfcRoom : IfcExternalObject, IExternalRoom
    {
        public IfcRoom(IfcSpatialStructureElement ifcObject) : base(ifcObject)
        {
        }

        public string Name => (string)((IfcSpatialStructureElement)IfcObject).LongName;

        /// <summary>
        /// The IFC Name is the number, matching the key pairing of room function number with IFC
        /// Name.
        /// </summary>
        public string Number => (string)((IfcSpatialStructureElement)IfcObject).Name;
    }
}
