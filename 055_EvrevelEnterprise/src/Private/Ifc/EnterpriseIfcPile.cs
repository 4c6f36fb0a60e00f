/*
 * IfcPile wrapper that only forwards its instance and id to EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcPile : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcPile
    {
        public EnterpriseIfcPile(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
