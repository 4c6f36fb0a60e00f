/*
 * Gives EnterprisePlantItem the Fitting interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseFitting : EnterprisePlantItem, Enterprise.ISO15926.Fitting
    {
        public EnterpriseFitting(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
