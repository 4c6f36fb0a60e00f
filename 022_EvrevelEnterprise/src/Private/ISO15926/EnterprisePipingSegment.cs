/*
 * Piping segment type built on the base plant item; the instance and id pass straight to the base.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipingSegment : EnterprisePlantItem, PipingSegment
    {
        public EnterprisePipingSegment(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
    }
}
