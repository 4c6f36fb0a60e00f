/*
 * IFC beam wrapper; all of its behavior is inherited from EnterpriseIfcProduct.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	class EnterpriseIfcBeam : EnterpriseIfcProduct, IfcBeam
	{
		public EnterpriseIfcBeam(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
