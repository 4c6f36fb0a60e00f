/*
 * Exposes a CableTrayReducer plant item; all behaviour is inherited from EnterprisePlantItem,
 * addressed by the shared instance and object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseCableTrayReducer : EnterprisePlantItem, CableTrayReducer
    {
        #region Construction

        public EnterpriseCableTrayReducer(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
