/*
 * Instrument panel plant item that only forwards its instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseInstrumentPanel : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.InstrumentPanel
    {
        public EnterpriseInstrumentPanel(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
