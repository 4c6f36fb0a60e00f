/*
 * IfcDistributionControlElement wrapper that adds nothing and only forwards its instance and id to
 * EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcDistributionControlElement : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcDistributionControlElement
    {
        public EnterpriseIfcDistributionControlElement(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
