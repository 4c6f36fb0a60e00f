/*
 * Piping component type with no members of its own; the base plant item receives the instance and
 * id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipingComponent : EnterprisePlantItem, PipingComponent
    {
        public EnterprisePipingComponent(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
