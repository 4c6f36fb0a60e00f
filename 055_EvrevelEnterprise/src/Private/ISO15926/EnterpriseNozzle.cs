/*
 * Managed type for a nozzle; it adds only a constructor to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseNozzle : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Nozzle
	{
		public EnterpriseNozzle(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
