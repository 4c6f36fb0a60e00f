/*
 * Gives an electrical distribution point its function, as an enum with a fixed fallback, together
 * with a free-text label for a user-defined function. Both live in the inherited Attributes table
 * under their property names.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricDistributionPoint : IfcFlowController {
   public IfcElectricDistributionPointFunctionEnum  DistributionPointFunction {
      get {
         object attr = Attributes["DistributionPointFunction"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricDistributionPointFunctionEnum), attr)) return (IfcElectricDistributionPointFunctionEnum)Enum.Parse(typeof(IfcElectricDistributionPointFunctionEnum), (string)attr);
         if (attr is IfcElectricDistributionPointFunctionEnum) return (IfcElectricDistributionPointFunctionEnum)attr;
         // A missing or unmatched function reads as ALARMPANEL.
         return IfcElectricDistributionPointFunctionEnum.ALARMPANEL;
      }
      set { SetAttribute<IfcElectricDistributionPointFunctionEnum>("DistributionPointFunction", value); }
   }
   public IfcLabel  UserDefinedFunction {
      // The stored entry must be a string or null for the cast to succeed. The resulting string is
      // then converted to IfcLabel.
      get { return (IfcLabel)(string)Attributes["UserDefinedFunction"]; }
      set { SetAttribute<string>("UserDefinedFunction", value); }
   }
}
}
