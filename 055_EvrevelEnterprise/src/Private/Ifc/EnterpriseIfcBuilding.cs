/*
 * IfcBuilding wrapper that only forwards its instance and id to
 * EnterpriseIfcSpatialStructureElement.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcBuilding : EnterpriseIfcSpatialStructureElement, Evrevel.Enterprise.Ifc.IfcBuilding
    {
        public EnterpriseIfcBuilding(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
