using Evrevel.Enterprise.Ifc;

namespace Evrevel.Enterprise.Private.Ifc
{
  /// <summary>
  /// An enterprise implementation of IfcFlowStorageDevice.
  /// </summary>
  class EnterpriseIfcFlowStorageDevice : EnterpriseIfcProduct, IfcFlowStorageDevice
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="enterpriseInstance">The hiding IfcEnterpriseInstance object.</param>
    /// <param name="id">The assigned unique id.</param>
    public EnterpriseIfcFlowStorageDevice(EnterpriseInstance enterpriseInstance, int id)
      : base(enterpriseInstance, id)
    {
      //empty
    }
  }
}
