/*
 * Declares the internal pipe tee type, which inherits all behaviour from the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipeTee : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipeTee
    {
        public EnterprisePipeTee(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
