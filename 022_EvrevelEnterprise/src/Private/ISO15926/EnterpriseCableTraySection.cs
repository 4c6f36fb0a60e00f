/*
 * Gives EnterprisePlantItem the CableTraySection interface without adding members; the constructor
 * only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseCableTraySection : EnterprisePlantItem, Enterprise.ISO15926.CableTraySection
    {
        public EnterpriseCableTraySection(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
