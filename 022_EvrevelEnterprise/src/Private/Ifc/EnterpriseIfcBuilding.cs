/*
 * Gives EnterpriseIfcSpatialStructureElement the IfcBuilding interface without adding members; the
 * constructor only forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcBuilding : EnterpriseIfcSpatialStructureElement, Enterprise.Ifc.IfcBuilding
    {
        public EnterpriseIfcBuilding(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
