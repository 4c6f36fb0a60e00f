/*
 * HVACBend plant item that only forwards its instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseHVACBend : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.HVACBend
    {
        public EnterpriseHVACBend(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
