/*
 * Managed type for a site; it adds only a constructor to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseSite : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Site
	{
		public EnterpriseSite(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
