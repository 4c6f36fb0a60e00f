/*
 * Gives EnterprisePlantItem the InstrumentPanel interface without adding members; the constructor
 * only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseInstrumentPanel : EnterprisePlantItem, Enterprise.ISO15926.InstrumentPanel
    {
        public EnterpriseInstrumentPanel(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
