/*
 * Exposes an IFC flow terminal through its public interface and adds nothing to the inherited
 * product behavior.
 */
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise.Private.Ifc {
  /// <summary>
  /// Represents an IFC Flow Terminal.
  /// </summary>
  internal class EnterpriseIfcFlowTerminal : EnterpriseIfcProduct, IfcFlowTerminal {
    /// <summary>
    /// Hands the instance and id unchanged to the base constructor.
    /// </summary>
    public EnterpriseIfcFlowTerminal(EnterpriseInstance enterpriseInstance, int id)
      : base(enterpriseInstance, id) {
    }
  }
}
