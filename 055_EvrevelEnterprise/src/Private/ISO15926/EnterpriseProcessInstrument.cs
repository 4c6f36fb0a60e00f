/*
 * Exposes a ProcessInstrument plant item; all behaviour is inherited from EnterprisePlantItem,
 * addressed by the shared instance and object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseProcessInstrument : EnterprisePlantItem, ProcessInstrument
    {
        #region Construction

        public EnterpriseProcessInstrument(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
