/*
 * Gives EnterpriseIfcProduct the IfcFooting interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcFooting : EnterpriseIfcProduct, Enterprise.Ifc.IfcFooting
    {
        public EnterpriseIfcFooting(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
