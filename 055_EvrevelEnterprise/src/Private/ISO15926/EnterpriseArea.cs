/*
 * Exposes an Area plant item; all behaviour comes from EnterprisePlantItem, keyed by the shared
 * instance and object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseArea : EnterprisePlantItem, Area
    {
        #region Construction

        public EnterpriseArea(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
