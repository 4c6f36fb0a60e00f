/*
 * Gives EnterprisePlantItem the PipingElbow interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipingElbow : EnterprisePlantItem, Enterprise.ISO15926.PipingElbow
    {
        public EnterprisePipingElbow(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
