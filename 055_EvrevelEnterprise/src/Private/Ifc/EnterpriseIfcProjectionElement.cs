/*
 * IFC projection element wrapper; all of its behavior comes from EnterpriseIfcProduct.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	class EnterpriseIfcProjectionElement : EnterpriseIfcProduct, IfcProjectionElement
	{
		public EnterpriseIfcProjectionElement(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
