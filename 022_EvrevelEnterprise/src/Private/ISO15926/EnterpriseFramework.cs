/*
 * Framework type that adds nothing to its base plant item; the constructor only forwards the
 * instance and id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseFramework : EnterprisePlantItem, Framework
    {
        public EnterpriseFramework(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
