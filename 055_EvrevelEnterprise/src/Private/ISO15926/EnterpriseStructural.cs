/*
 * Structural plant item wrapper with no members beyond the plant item base.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterpriseStructural : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Structural
	{
		public EnterpriseStructural(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
