/*
 * Gensec plant item with no members of its own; the tag lookup and selection messages come from
 * EnterprisePlantItem.
 */
using Evrevel.Enterprise.ISO15926;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseGensec : EnterprisePlantItem, Gensec
    {
        public EnterpriseGensec(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }
    }
}
