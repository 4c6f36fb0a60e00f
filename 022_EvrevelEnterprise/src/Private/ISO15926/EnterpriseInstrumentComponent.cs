/*
 * Represents an instrument component by handing the enterprise instance and id to the plant item
 * base, with no members of its own.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseInstrumentComponent : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.InstrumentComponent
    {
        public EnterpriseInstrumentComponent(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
        {
        }
    }
}
