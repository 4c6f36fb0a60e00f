/*
 * Declares the internal cable tray elbow type, which inherits all behaviour from the plant item
 * base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterpriseCableTrayElbow : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.CableTrayElbow
    {
        public EnterpriseCableTrayElbow(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
