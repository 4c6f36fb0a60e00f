/*
 * Gives EnterpriseIfcProduct the IfcFlowTreatmentDevice interface without adding members; the
 * constructor only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcFlowTreatmentDevice : EnterpriseIfcProduct, Enterprise.Ifc.IfcFlowTreatmentDevice
    {
        public EnterpriseIfcFlowTreatmentDevice(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
