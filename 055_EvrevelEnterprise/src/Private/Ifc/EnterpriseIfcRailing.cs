/*
 * Gives IfcRailing the EnterpriseIfcProduct behaviour; the constructor only forwards instance and
 * id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcRailing : EnterpriseIfcProduct, IfcRailing
	{
		public EnterpriseIfcRailing(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
