/*
 * Gives EnterprisePlantItem the StructuralSection interface without adding members; the
 * constructor only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseStructuralSection : EnterprisePlantItem, Enterprise.ISO15926.StructuralSection
    {
        public EnterpriseStructuralSection(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
