/*
 * Managed type for an HVAC component; it adds only a constructor to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseHVACComponent : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.HVACComponent
	{
		public EnterpriseHVACComponent(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
