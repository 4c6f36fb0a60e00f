/*
 * Exposes an IfcBuildingElementProxy product; all behaviour is inherited from
 * EnterpriseIfcProduct, addressed by the shared instance and the object id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    internal class EnterpriseIfcBuildingElementProxy : EnterpriseIfcProduct, IfcBuildingElementProxy
    {
        #region Construction

        public EnterpriseIfcBuildingElementProxy(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
