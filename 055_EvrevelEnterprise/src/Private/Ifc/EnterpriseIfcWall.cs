/*
 * Gives IfcWall the EnterpriseIfcProduct behaviour; the constructor only forwards instance and id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcWall : EnterpriseIfcProduct, IfcWall
	{
		public EnterpriseIfcWall(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
