/*
 * IFC distribution chamber element wrapper that only binds its interface to EnterpriseIfcProduct
 * behavior.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	class EnterpriseIfcDistributionChamberElement : EnterpriseIfcProduct, IfcDistributionChamberElement
	{
		public EnterpriseIfcDistributionChamberElement(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
