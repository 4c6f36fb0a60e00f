/*
 * Managed type for a cable tray bend; it adds only a constructor to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseCableTrayBend : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.CableTrayBend
	{
		public EnterpriseCableTrayBend(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
