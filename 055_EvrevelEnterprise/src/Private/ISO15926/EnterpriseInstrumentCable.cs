/*
 * Exposes an InstrumentCable plant item; all behaviour is inherited from EnterprisePlantItem,
 * addressed by the shared instance and object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseInstrumentCable : EnterprisePlantItem, InstrumentCable
    {
        #region Construction

        public EnterpriseInstrumentCable(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
