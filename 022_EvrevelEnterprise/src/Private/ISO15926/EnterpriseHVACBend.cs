/*
 * HVAC bend type built on the base plant item, forwarding the instance and id unchanged.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterpriseHVACBend : EnterprisePlantItem, HVACBend
	{
		public EnterpriseHVACBend(EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{
		}

		
	}

	
}
