/*
 * Equipment type built on the base plant item; its constructor passes the instance and id straight
 * to the base.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterpriseEquipment : EnterprisePlantItem, Equipment
	{
		public EnterpriseEquipment(EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{
		}
	}
}
