/*
 * Exposes a CableTrayStraight plant item; all behaviour is inherited from EnterprisePlantItem,
 * addressed by the shared instance and object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseCableTrayStraight : EnterprisePlantItem, CableTrayStraight
    {
        #region Construction

        public EnterpriseCableTrayStraight(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
