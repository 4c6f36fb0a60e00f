/*
 * Gives IfcColumn the EnterpriseIfcProduct behaviour; the constructor only forwards instance and
 * id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcColumn : EnterpriseIfcProduct, IfcColumn
	{
		public EnterpriseIfcColumn(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}
