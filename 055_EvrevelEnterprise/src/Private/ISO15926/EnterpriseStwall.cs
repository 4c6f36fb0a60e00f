/*
 * Gives Stwall the EnterprisePlantItem behaviour; the constructor only forwards instance and id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseStwall : EnterprisePlantItem, Stwall
	{
		public EnterpriseStwall(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
