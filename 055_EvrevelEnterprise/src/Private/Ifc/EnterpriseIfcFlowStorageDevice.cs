/*
 * Exposes an IfcFlowStorageDevice product; all behaviour is inherited from EnterpriseIfcProduct,
 * addressed by the shared instance and object id.
 */
using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
    internal class EnterpriseIfcFlowStorageDevice : EnterpriseIfcProduct, IfcFlowStorageDevice
    {
        #region Construction

        public EnterpriseIfcFlowStorageDevice(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #endregion
    }
}
