/*
 * Pipe support plant item that only forwards its instance and id to EnterprisePlantItem.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipeSupport : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipeSupport
    {
        public EnterprisePipeSupport(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
