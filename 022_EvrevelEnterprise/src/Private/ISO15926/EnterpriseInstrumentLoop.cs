/*
 * Gives EnterprisePlantItem the InstrumentLoop interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseInstrumentLoop : EnterprisePlantItem, Enterprise.ISO15926.InstrumentLoop
    {
		public EnterpriseInstrumentLoop(EnterpriseInstance enterpriseInstance, int id) : 
			base(enterpriseInstance, id)
        { }
    }
}
