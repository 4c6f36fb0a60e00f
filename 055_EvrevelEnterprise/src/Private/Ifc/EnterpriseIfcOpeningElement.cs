/*
 * Exposes an IfcOpeningElement product; all behaviour is inherited from EnterpriseIfcProduct,
 * addressed by the shared instance and object id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    internal class EnterpriseIfcOpeningElement : EnterpriseIfcProduct, IfcOpeningElement
    {
        #region Construction

        public EnterpriseIfcOpeningElement(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
