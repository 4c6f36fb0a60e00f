/*
 * Declares the internal IFC space type, built on the spatial structure element base.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcSpace : EnterpriseIfcSpatialStructureElement, Enterprise.Ifc.IfcSpace
    {
        public EnterpriseIfcSpace(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
