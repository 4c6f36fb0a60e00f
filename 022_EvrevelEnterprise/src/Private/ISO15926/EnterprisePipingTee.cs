/*
 * Gives EnterprisePlantItem the PipingTee interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipingTee : EnterprisePlantItem, Enterprise.ISO15926.PipingTee
    {
        public EnterprisePipingTee(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
