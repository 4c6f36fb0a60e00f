/*
 * IfcPlate wrapper that only forwards its instance and id to EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcPlate : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcPlate
    {
        public EnterpriseIfcPlate(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
