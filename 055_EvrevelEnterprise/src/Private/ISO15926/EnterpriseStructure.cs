/*
 * Gives Structure the EnterprisePlantItem behaviour; the constructor only forwards instance and
 * id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseStructure : EnterprisePlantItem, Structure
	{
		public EnterpriseStructure(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
