/*
 * Gives EnterpriseIfcProduct the IfcRamp interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcRamp : EnterpriseIfcProduct, Enterprise.Ifc.IfcRamp
    {
        public EnterpriseIfcRamp(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
