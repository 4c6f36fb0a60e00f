/*
 * Wall type built on the base plant item; its constructor only forwards the instance and id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterpriseWall : EnterprisePlantItem, Wall
	{
		public EnterpriseWall(EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{
		}
	}
}
