/*
 * Gives IfcStairFlight the EnterpriseIfcProduct behaviour; the constructor only forwards instance
 * and id to it.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcStairFlight : EnterpriseIfcProduct, IfcStairFlight
	{
		public EnterpriseIfcStairFlight(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
