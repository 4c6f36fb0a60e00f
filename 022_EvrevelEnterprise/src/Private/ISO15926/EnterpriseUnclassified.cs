/*
 * Gives EnterprisePlantItem the Unclassified interface with no new members; the constructor
 * forwards instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseUnclassified : EnterprisePlantItem, Enterprise.ISO15926.Unclassified
    {
        public EnterpriseUnclassified(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
