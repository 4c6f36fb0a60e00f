/*
 * HVAC plant item; its constructor just forwards instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseHVAC : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.HVAC
    {
        public EnterpriseHVAC(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id) { }
    }
}
