/*
 * Gives EnterpriseIfcProduct the IfcPile interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcPile : EnterpriseIfcProduct, Enterprise.Ifc.IfcPile
    {
        public EnterpriseIfcPile(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
