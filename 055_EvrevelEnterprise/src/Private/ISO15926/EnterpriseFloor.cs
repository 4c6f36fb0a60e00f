/*
 * Floor plant item that only forwards its instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseFloor : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Floor
    {
        public EnterpriseFloor(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
