/*
 * Exposes a Jldatum plant item; everything is inherited from EnterprisePlantItem, addressed by the
 * shared instance and the object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseJldatum : EnterprisePlantItem, Jldatum
    {
        #region Construction

        public EnterpriseJldatum(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
