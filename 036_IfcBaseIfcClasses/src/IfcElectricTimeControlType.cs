/*
 * Adds a predefined kind to an electric time control type. It is read from the inherited
 * Attributes table as a boxed enum or a case-sensitive member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcElectricTimeControlType : IfcFlowControllerType {
   public IfcElectricTimeControlTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcElectricTimeControlTypeEnum), attr)) return (IfcElectricTimeControlTypeEnum)Enum.Parse(typeof(IfcElectricTimeControlTypeEnum), (string)attr);
         if (attr is IfcElectricTimeControlTypeEnum) return (IfcElectricTimeControlTypeEnum)attr;
         // Anything not resolved to a member, including no value, reads as TIMECLOCK.
         return IfcElectricTimeControlTypeEnum.TIMECLOCK;
      }
      set { SetAttribute<IfcElectricTimeControlTypeEnum>("PredefinedType", value); }
   }
}
}
