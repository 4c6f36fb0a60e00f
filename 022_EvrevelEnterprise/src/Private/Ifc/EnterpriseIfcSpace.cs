/*
 * Gives EnterpriseIfcSpatialStructureElement the IfcSpace interface with no new members; the
 * constructor forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcSpace : EnterpriseIfcSpatialStructureElement, Enterprise.Ifc.IfcSpace
    {
        public EnterpriseIfcSpace(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
