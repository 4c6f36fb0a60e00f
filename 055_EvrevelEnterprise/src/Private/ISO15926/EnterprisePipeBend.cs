/*
 * Declares the internal pipe bend type, which inherits all behaviour from the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipeBend : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipeBend
    {
        public EnterprisePipeBend(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
