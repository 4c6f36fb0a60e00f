/*
 * Gives IfcSlab the EnterpriseIfcProduct behaviour; the constructor only forwards instance and id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcSlab : EnterpriseIfcProduct, IfcSlab
	{
		public EnterpriseIfcSlab(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
