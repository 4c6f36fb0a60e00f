/*
 * Gives EnterpriseIfcProduct the IfcDistributionChamberElement interface without adding any
 * members; the constructor only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcDistributionChamberElement : EnterpriseIfcProduct, Enterprise.Ifc.IfcDistributionChamberElement
    {
        public EnterpriseIfcDistributionChamberElement(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
