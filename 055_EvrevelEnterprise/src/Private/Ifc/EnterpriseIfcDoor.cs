/*
 * IFC door wrapper; all of its behavior is inherited from EnterpriseIfcProduct.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
	class EnterpriseIfcDoor : EnterpriseIfcProduct, IfcDoor
	{
		public EnterpriseIfcDoor(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
