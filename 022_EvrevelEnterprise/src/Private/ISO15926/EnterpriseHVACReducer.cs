/*
 * Gives EnterprisePlantItem the HVACReducer interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseHVACReducer : EnterprisePlantItem, Enterprise.ISO15926.HVACReducer
    {
        public EnterpriseHVACReducer(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
