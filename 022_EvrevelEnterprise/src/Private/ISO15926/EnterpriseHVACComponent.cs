/*
 * HVAC component type; all of its behaviour comes from the base plant item, which receives the
 * instance and id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseHVACComponent : EnterprisePlantItem, HVACComponent
    {
        public EnterpriseHVACComponent(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
