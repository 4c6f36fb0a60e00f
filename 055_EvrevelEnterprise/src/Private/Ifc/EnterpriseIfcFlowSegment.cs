/*
 * Exposes an IfcFlowSegment product; everything is inherited from EnterpriseIfcProduct, addressed
 * by the shared instance and object id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    internal class EnterpriseIfcFlowSegment : EnterpriseIfcProduct, IfcFlowSegment
    {
        #region Construction

        public EnterpriseIfcFlowSegment(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
