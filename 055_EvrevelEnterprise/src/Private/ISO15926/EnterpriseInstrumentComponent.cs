/*
 * Exposes an InstrumentComponent plant item; all behaviour is inherited from EnterprisePlantItem,
 * addressed by the shared instance and object id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseInstrumentComponent : EnterprisePlantItem, InstrumentComponent
    {
        #region Construction

        public EnterpriseInstrumentComponent(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
