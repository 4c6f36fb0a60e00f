/*
 * Adds a predefined kind to an electric generator type, stored in the inherited Attributes table
 * as a boxed enum or its member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricGeneratorType : IfcEnergyConversionDeviceType {
   public IfcElectricGeneratorTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricGeneratorTypeEnum), attr)) return (IfcElectricGeneratorTypeEnum)Enum.Parse(typeof(IfcElectricGeneratorTypeEnum), (string)attr);
         if (attr is IfcElectricGeneratorTypeEnum) return (IfcElectricGeneratorTypeEnum)attr;
         // The fallback here is USERDEFINED, so an unset or unrecognised value reads as
         // user-defined.
         return IfcElectricGeneratorTypeEnum.USERDEFINED;
      }
      set { SetAttribute<IfcElectricGeneratorTypeEnum>("PredefinedType", value); }
   }
}
}
