/*
 * Adds a predefined kind to a duct segment type, kept in the inherited Attributes table as a boxed
 * enum or an exact, case-sensitive member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcDuctSegmentType : IfcFlowSegmentType {
   public IfcDuctSegmentTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcDuctSegmentTypeEnum), attr)) return (IfcDuctSegmentTypeEnum)Enum.Parse(typeof(IfcDuctSegmentTypeEnum), (string)attr);
         if (attr is IfcDuctSegmentTypeEnum) return (IfcDuctSegmentTypeEnum)attr;
         // Unset or unrecognised values read as RIGIDSEGMENT, the same as a stored RIGIDSEGMENT.
         return IfcDuctSegmentTypeEnum.RIGIDSEGMENT;
      }
      set { SetAttribute<IfcDuctSegmentTypeEnum>("PredefinedType", value); }
   }
}
}
