/*
 * Gives EnterprisePlantItem the PipingReducer interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipingReducer : EnterprisePlantItem, Enterprise.ISO15926.PipingReducer
    {
        public EnterprisePipingReducer(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
