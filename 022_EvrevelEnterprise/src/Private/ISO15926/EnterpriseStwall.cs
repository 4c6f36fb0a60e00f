/*
 * Gives EnterprisePlantItem the Stwall interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseStwall : EnterprisePlantItem, Enterprise.ISO15926.Stwall
    {
        public EnterpriseStwall(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
