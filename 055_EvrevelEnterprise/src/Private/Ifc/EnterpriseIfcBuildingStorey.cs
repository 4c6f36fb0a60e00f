/*
 * Managed type for an IFC building storey; it adds only a constructor to the spatial structure
 * element base.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcBuildingStorey : EnterpriseIfcSpatialStructureElement, Evrevel.Enterprise.Ifc.IfcBuildingStorey
	{
		public EnterpriseIfcBuildingStorey(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
