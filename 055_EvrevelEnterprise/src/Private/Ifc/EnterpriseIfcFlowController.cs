/*
 * IfcFlowController wrapper that adds nothing and only forwards instance and id to
 * EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcFlowController : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcFlowController
    {
        public EnterpriseIfcFlowController(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
