/*
 * Declares the internal IFC member type, which inherits all behaviour from the IFC product base.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcMember : EnterpriseIfcProduct, Enterprise.Ifc.IfcMember
    {
        public EnterpriseIfcMember(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
