/*
 * Space type built on the base plant item, forwarding the instance and id to the base constructor.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseSpace : EnterprisePlantItem, Space
    {
        public EnterpriseSpace(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
