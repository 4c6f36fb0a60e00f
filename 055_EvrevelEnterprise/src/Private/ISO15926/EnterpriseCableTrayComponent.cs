/*
 * Managed type for a cable tray component; it adds only a constructor to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseCableTrayComponent : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.CableTrayComponent
	{
		public EnterpriseCableTrayComponent(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
