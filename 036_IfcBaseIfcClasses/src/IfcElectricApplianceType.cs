/*
 * Adds a predefined kind to an electric appliance type. The kind is stored in the inherited
 * Attributes table as a boxed enum or as its exact member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricApplianceType : IfcFlowTerminalType {
   public IfcElectricApplianceTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricApplianceTypeEnum), attr)) return (IfcElectricApplianceTypeEnum)Enum.Parse(typeof(IfcElectricApplianceTypeEnum), (string)attr);
         if (attr is IfcElectricApplianceTypeEnum) return (IfcElectricApplianceTypeEnum)attr;
         // Unset or unrecognised values read as COMPUTER, so reading cannot distinguish them from
         // a stored COMPUTER.
         return IfcElectricApplianceTypeEnum.COMPUTER;
      }
      set { SetAttribute<IfcElectricApplianceTypeEnum>("PredefinedType", value); }
   }
}
}
