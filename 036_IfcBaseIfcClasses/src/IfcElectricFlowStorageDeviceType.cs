/*
 * Adds a predefined kind to an electric flow storage device type. It is read from the inherited
 * Attributes table as a boxed enum or an exact, case-sensitive member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricFlowStorageDeviceType : IfcFlowStorageDeviceType {
   public IfcElectricFlowStorageDeviceTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricFlowStorageDeviceTypeEnum), attr)) return (IfcElectricFlowStorageDeviceTypeEnum)Enum.Parse(typeof(IfcElectricFlowStorageDeviceTypeEnum), (string)attr);
         if (attr is IfcElectricFlowStorageDeviceTypeEnum) return (IfcElectricFlowStorageDeviceTypeEnum)attr;
         // Anything else, including an unset value, reads as BATTERY.
         return IfcElectricFlowStorageDeviceTypeEnum.BATTERY;
      }
      set { SetAttribute<IfcElectricFlowStorageDeviceTypeEnum>("PredefinedType", value); }
   }
}
}
