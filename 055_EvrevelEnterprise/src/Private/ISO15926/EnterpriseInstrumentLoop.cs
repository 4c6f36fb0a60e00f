/*
 * Managed type for an instrument loop; it adds only a constructor to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseInstrumentLoop : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.InstrumentLoop
	{
		public EnterpriseInstrumentLoop(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}
