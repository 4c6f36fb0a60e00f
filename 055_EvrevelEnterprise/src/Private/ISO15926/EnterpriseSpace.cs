/*
 * Managed type for a space; it adds only a constructor to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseSpace : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Space
	{
		public EnterpriseSpace(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
