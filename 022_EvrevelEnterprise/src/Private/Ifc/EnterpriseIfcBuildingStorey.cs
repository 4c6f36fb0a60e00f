/*
 * Building storey type built on the spatial structure element base, which receives the instance
 * and id unchanged.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcBuildingStorey : EnterpriseIfcSpatialStructureElement, IfcBuildingStorey
    {
        public EnterpriseIfcBuildingStorey(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
