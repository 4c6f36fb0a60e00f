/*
 * IfcFlowTreatmentDevice wrapper that adds nothing and only forwards its instance and id to
 * EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcFlowTreatmentDevice : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcFlowTreatmentDevice
    {
        public EnterpriseIfcFlowTreatmentDevice(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
