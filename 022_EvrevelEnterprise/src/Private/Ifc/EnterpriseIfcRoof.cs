/*
 * Gives EnterpriseIfcProduct the IfcRoof interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcRoof : EnterpriseIfcProduct, Enterprise.Ifc.IfcRoof
	{
        public EnterpriseIfcRoof(EnterpriseInstance enterpriseInstance, int id) : 
			base(enterpriseInstance, id)
        { }
    }
}
