/*
 * Gives EnterpriseIfcProduct the IfcCurtainWall interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcCurtainWall : EnterpriseIfcProduct, Enterprise.Ifc.IfcCurtainWall
    {
        public EnterpriseIfcCurtainWall(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
