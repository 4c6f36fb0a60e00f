/*
 * IfcCurtainWall wrapper that adds nothing and only forwards instance and id to
 * EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcCurtainWall : EnterpriseIfcProduct, Evrevel.Enterprise.Ifc.IfcCurtainWall
    {
        public EnterpriseIfcCurtainWall(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
