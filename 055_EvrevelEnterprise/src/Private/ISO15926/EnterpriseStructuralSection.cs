/*
 * Gives StructuralSection the EnterprisePlantItem behaviour; the constructor only forwards
 * instance and id to it.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseStructuralSection : EnterprisePlantItem, StructuralSection
	{
		public EnterpriseStructuralSection(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
