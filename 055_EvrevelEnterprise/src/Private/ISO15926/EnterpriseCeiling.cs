/*
 * Ceiling plant item that only forwards its instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseCeiling : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Ceiling
    {
        public EnterpriseCeiling(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
