/*
 * Cable tray section plant item that only forwards its instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseCableTraySection : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.CableTraySection
    {
        public EnterpriseCableTraySection(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
