/*
 * Gives IfcFurnishingElement the EnterpriseIfcProduct behaviour; the constructor only forwards
 * instance and id to it.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcFurnishingElement : EnterpriseIfcProduct, IfcFurnishingElement
	{
		public EnterpriseIfcFurnishingElement(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
