/*
 * IfcStair wrapper that only forwards its instance and id to EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcStair : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcStair
    {
        public EnterpriseIfcStair(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
