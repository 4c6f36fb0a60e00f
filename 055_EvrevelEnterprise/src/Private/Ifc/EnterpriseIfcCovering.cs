/*
 * Gives IfcCovering the EnterpriseIfcProduct behaviour; the constructor only forwards instance and
 * id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcCovering : EnterpriseIfcProduct, IfcCovering
	{
		public EnterpriseIfcCovering(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
