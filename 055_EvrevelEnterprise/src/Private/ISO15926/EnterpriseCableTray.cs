/*
 * Exposes a CableTray plant item; everything is inherited from EnterprisePlantItem, addressed by
 * the shared instance and the object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseCableTray : EnterprisePlantItem, CableTray
    {
        #region Construction

        public EnterpriseCableTray(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
