/*
 * Gives EnterprisePlantItem the InstrumentCable interface without adding members; the constructor
 * only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseInstrumentCable : EnterprisePlantItem, Enterprise.ISO15926.InstrumentCable
    {
        public EnterpriseInstrumentCable(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
