/*
 * Pipe weld plant item with no members of its own; its constructor only forwards instance and id
 * to EnterprisePlantItem.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipeWeld : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipeWeld
    {
        public EnterprisePipeWeld(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
    }
}
