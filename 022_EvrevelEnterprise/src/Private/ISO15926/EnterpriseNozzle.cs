/*
 * Nozzle type built on the base plant item, whose constructor receives the instance and id
 * unchanged.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseNozzle : EnterprisePlantItem, Nozzle
    {
        public EnterpriseNozzle(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
