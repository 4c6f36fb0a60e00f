/*
 * IfcRamp wrapper that only forwards its instance and id to EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcRamp : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcRamp
    {
        public EnterpriseIfcRamp(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
