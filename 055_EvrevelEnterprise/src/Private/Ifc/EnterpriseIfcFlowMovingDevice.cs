/*
 * Managed type for an IFC flow moving device; it adds only a constructor to the IFC product base.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcFlowMovingDevice : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcFlowMovingDevice
	{
		public EnterpriseIfcFlowMovingDevice(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
