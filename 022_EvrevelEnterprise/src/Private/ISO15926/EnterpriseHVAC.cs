/*
 * HVAC type built on the base plant item; its constructor just forwards the instance and id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterpriseHVAC : EnterprisePlantItem, HVAC
	{
		public EnterpriseHVAC(EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{
		}
			
	}

	
}
