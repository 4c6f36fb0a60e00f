/*
 * Ceiling plant item whose tag lookup and selection messages all come from EnterprisePlantItem.
 */
using Evrevel.Enterprise.ISO15926;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseCeiling : EnterprisePlantItem, Ceiling
    {
        public EnterpriseCeiling(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }
    }
}
