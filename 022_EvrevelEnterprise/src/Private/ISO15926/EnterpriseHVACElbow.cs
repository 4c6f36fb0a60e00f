/*
 * Gives EnterprisePlantItem the HVACElbow interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseHVACElbow : EnterprisePlantItem, Enterprise.ISO15926.HVACElbow
    {
        public EnterpriseHVACElbow(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
