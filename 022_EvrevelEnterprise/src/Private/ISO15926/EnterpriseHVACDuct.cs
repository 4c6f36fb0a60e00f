/*
 * Binds the ISO 15926 HVACDuct interface to EnterprisePlantItem, passing the instance and id
 * through unchanged.
 */
using Evrevel.Enterprise;
using Evrevel.Enterprise.ISO15926;

namespace   Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseHVACDuct                       : EnterprisePlantItem, HVACDuct
	{
		public EnterpriseHVACDuct(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
