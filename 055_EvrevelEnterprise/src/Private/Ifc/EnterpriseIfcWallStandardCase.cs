/*
 * IfcWallStandardCase wrapper that adds nothing and only forwards instance and id to
 * EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcWallStandardCase : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcWallStandardCase
    {
        public EnterpriseIfcWallStandardCase(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
