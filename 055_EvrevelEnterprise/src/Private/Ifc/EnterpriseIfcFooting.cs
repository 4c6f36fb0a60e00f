/*
 * IFC footing wrapper with no members beyond EnterpriseIfcProduct.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	class EnterpriseIfcFooting : EnterpriseIfcProduct, IfcFooting
	{
		public EnterpriseIfcFooting(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
