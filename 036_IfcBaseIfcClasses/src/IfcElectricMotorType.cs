/*
 * Adds a predefined kind to an electric motor type, held in the inherited Attributes table as a
 * boxed enum or an exact member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricMotorType : IfcEnergyConversionDeviceType {
   public IfcElectricMotorTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricMotorTypeEnum), attr)) return (IfcElectricMotorTypeEnum)Enum.Parse(typeof(IfcElectricMotorTypeEnum), (string)attr);
         if (attr is IfcElectricMotorTypeEnum) return (IfcElectricMotorTypeEnum)attr;
         // A missing or unmatched value reads as DC.
         return IfcElectricMotorTypeEnum.DC;
      }
      set { SetAttribute<IfcElectricMotorTypeEnum>("PredefinedType", value); }
   }
}
}
