/*
 * Declares the internal IFC virtual element type, which inherits all behaviour from the IFC
 * product base.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcVirtualElement : EnterpriseIfcProduct, Enterprise.Ifc.IfcVirtualElement
    {
        public EnterpriseIfcVirtualElement(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
