/*
 * Gives Unclassified the EnterprisePlantItem behaviour; the constructor only forwards instance and
 * id to it.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseUnclassified : EnterprisePlantItem, Unclassified
	{
		public EnterpriseUnclassified(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
