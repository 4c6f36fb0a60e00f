/*
 * Gives IfcBuildingElementComponent the EnterpriseIfcProduct behaviour; the constructor only
 * forwards the instance and id to it.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcBuildingElementComponent : EnterpriseIfcProduct, IfcBuildingElementComponent
	{
		public EnterpriseIfcBuildingElementComponent(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
