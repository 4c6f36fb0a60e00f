/*
 * Declares the internal pipe tube type, which inherits all behaviour from the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipeTube : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipeTube
    {
        public EnterprisePipeTube(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
