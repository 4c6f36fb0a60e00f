/*
 * Describes a door type by its operation and construction kinds and two three-state flags, all
 * kept in the inherited Attributes table under their property names. Each enum property resolves a
 * stored member name or boxed enum, and otherwise returns a fixed fallback member. The flags unbox
 * directly to bool?, so a null entry reads as null rather than false.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcDoorStyle : IfcTypeProduct {
   public IfcDoorStyleOperationEnum  OperationType {
      get {
         object attr = Attributes["OperationType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcDoorStyleOperationEnum), attr)) return (IfcDoorStyleOperationEnum)Enum.Parse(typeof(IfcDoorStyleOperationEnum), (string)attr);
         if (attr is IfcDoorStyleOperationEnum) return (IfcDoorStyleOperationEnum)attr;
         // Unknown names, case mismatches and missing values all read as SINGLE_SWING_LEFT.
         return IfcDoorStyleOperationEnum.SINGLE_SWING_LEFT;
      }
      set { SetAttribute<IfcDoorStyleOperationEnum>("OperationType", value); }
   }
   public IfcDoorStyleConstructionEnum  ConstructionType {
      get {
         object attr = Attributes["ConstructionType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcDoorStyleConstructionEnum), attr)) return (IfcDoorStyleConstructionEnum)Enum.Parse(typeof(IfcDoorStyleConstructionEnum), (string)attr);
         if (attr is IfcDoorStyleConstructionEnum) return (IfcDoorStyleConstructionEnum)attr;
         // The same fallback rule applies, returning ALUMINIUM.
         return IfcDoorStyleConstructionEnum.ALUMINIUM;
      }
      set { SetAttribute<IfcDoorStyleConstructionEnum>("ConstructionType", value); }
   }
   public bool?  ParameterTakesPrecedence {
      // A null entry gives null. A stored value of any type other than bool would throw
      // InvalidCastException on unboxing.
      get { return (bool?)Attributes["ParameterTakesPrecedence"]; }
      set { SetAttribute<bool?>("ParameterTakesPrecedence", value); }
   }
   public bool?  Sizeable {
      get { return (bool?)Attributes["Sizeable"]; }
      set { SetAttribute<bool?>("Sizeable", value); }
   }
}
}
