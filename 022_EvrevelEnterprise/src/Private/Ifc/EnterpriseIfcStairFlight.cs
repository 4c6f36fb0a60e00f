/*
 * Stair flight type built on the product base and adding no members; the instance and id pass
 * straight to the base constructor.
 */
using Evrevel.Enterprise;
using Evrevel.Enterprise.Math;
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcStairFlight : EnterpriseIfcProduct, IfcStairFlight
    {
        public EnterpriseIfcStairFlight(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
