/*
 * Exposes an IfcRoof product; everything is inherited from EnterpriseIfcProduct, addressed by the
 * shared instance and object id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    internal class EnterpriseIfcRoof : EnterpriseIfcProduct, IfcRoof
    {
        #region Construction

        public EnterpriseIfcRoof(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
