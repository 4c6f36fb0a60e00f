/*
 * Gives EnterpriseIfcProduct the IfcRampFlight interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcRampFlight : EnterpriseIfcProduct, Enterprise.Ifc.IfcRampFlight
    {
        public EnterpriseIfcRampFlight(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
