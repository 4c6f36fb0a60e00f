/*
 * IfcEquipmentElement wrapper that adds nothing and only forwards instance and id to
 * EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcEquipmentElement : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcEquipmentElement
    {
        public EnterpriseIfcEquipmentElement(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
