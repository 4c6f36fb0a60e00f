/*
 * Exposes an IfcWindow product; everything is inherited from EnterpriseIfcProduct, addressed by
 * the shared instance and the object id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    internal class EnterpriseIfcWindow : EnterpriseIfcProduct, IfcWindow
    {
        #region Construction

        public EnterpriseIfcWindow(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
