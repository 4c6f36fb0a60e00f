/*
 * Gives EnterpriseIfcProduct the IfcCovering interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcCovering : EnterpriseIfcProduct, Enterprise.Ifc.IfcCovering
    {
        public EnterpriseIfcCovering(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
