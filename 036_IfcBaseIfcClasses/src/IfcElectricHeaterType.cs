/*
 * Adds a predefined kind to an electric heater type. It is stored in the inherited Attributes
 * table as a boxed enum or an exact member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricHeaterType : IfcFlowTerminalType {
   public IfcElectricHeaterTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricHeaterTypeEnum), attr)) return (IfcElectricHeaterTypeEnum)Enum.Parse(typeof(IfcElectricHeaterTypeEnum), (string)attr);
         if (attr is IfcElectricHeaterTypeEnum) return (IfcElectricHeaterTypeEnum)attr;
         // Unset or unrecognised values read as ELECTRICPOINTHEATER.
         return IfcElectricHeaterTypeEnum.ELECTRICPOINTHEATER;
      }
      set { SetAttribute<IfcElectricHeaterTypeEnum>("PredefinedType", value); }
   }
}
}
