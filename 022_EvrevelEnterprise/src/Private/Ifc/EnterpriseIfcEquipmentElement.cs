/*
 * Gives EnterpriseIfcProduct the IfcEquipmentElement interface without adding members; the
 * constructor only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcEquipmentElement : EnterpriseIfcProduct, Enterprise.Ifc.IfcEquipmentElement
    {
        public EnterpriseIfcEquipmentElement(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
