/*
 * Gives IfcRampFlight the EnterpriseIfcProduct behaviour; the constructor only forwards instance
 * and id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcRampFlight : EnterpriseIfcProduct, IfcRampFlight
	{
		public EnterpriseIfcRampFlight(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
