/*
 * Gives EnterpriseIfcProduct the IfcRailing interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcRailing : EnterpriseIfcProduct, Enterprise.Ifc.IfcRailing
    {
        public EnterpriseIfcRailing(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
