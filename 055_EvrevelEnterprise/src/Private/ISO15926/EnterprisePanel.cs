/*
 * Panel plant item that only forwards its instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePanel : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Panel
    {
        public EnterprisePanel(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
