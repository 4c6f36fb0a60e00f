/*
 * Represents a pipe support; the constructor hands the enterprise instance and id to the plant
 * item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterprisePipeSupport : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipeSupport
    {
        public EnterprisePipeSupport(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
