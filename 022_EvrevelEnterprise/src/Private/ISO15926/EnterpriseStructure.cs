/*
 * Represents a structure, handing the enterprise instance and id straight to the plant item base.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    internal class EnterpriseStructure : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.Structure
    {
        public EnterpriseStructure(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
        {
        }
    }
}
