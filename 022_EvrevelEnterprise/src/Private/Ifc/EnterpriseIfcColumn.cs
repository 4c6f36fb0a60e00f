/*
 * Gives EnterpriseIfcProduct the IfcColumn interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcColumn : EnterpriseIfcProduct, Enterprise.Ifc.IfcColumn
    {
		public EnterpriseIfcColumn(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
