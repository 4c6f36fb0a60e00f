/*
 * Adds a predefined kind to a duct fitting type. The kind is kept in the inherited Attributes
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
public class IfcDuctFittingType : IfcFlowFittingType {
   public IfcDuctFittingTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcDuctFittingTypeEnum), attr)) return (IfcDuctFittingTypeEnum)Enum.Parse(typeof(IfcDuctFittingTypeEnum), (string)attr);
         if (attr is IfcDuctFittingTypeEnum) return (IfcDuctFittingTypeEnum)attr;
         // Any other value, including none at all, reads back as BEND, so a stored BEND cannot be
         // told apart from an unset one.
         return IfcDuctFittingTypeEnum.BEND;
      }
      set { SetAttribute<IfcDuctFittingTypeEnum>("PredefinedType", value); }
   }
}
}
