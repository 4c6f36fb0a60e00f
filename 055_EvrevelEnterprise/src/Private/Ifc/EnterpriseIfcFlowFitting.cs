/*
 * IFC flow fitting wrapper with no members beyond EnterpriseIfcProduct.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	class EnterpriseIfcFlowFitting : EnterpriseIfcProduct, IfcFlowFitting
	{
		public EnterpriseIfcFlowFitting(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
