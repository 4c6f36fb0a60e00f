/*
 * Adds a predefined kind to a duct silencer type, kept in the inherited Attributes table as either
 * a boxed enum or an exact member name.
 */
using System;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcDuctSilencerType : IfcFlowTreatmentDeviceType {
   public IfcDuctSilencerTypeEnum  PredefinedType {
      get {
         object attr = Attributes["PredefinedType"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcDuctSilencerTypeEnum), attr)) return (IfcDuctSilencerTypeEnum)Enum.Parse(typeof(IfcDuctSilencerTypeEnum), (string)attr);
         if (attr is IfcDuctSilencerTypeEnum) return (IfcDuctSilencerTypeEnum)attr;
         // A missing value, a lowercase name or a numeric string all fall through to FLATOVAL.
         return IfcDuctSilencerTypeEnum.FLATOVAL;
      }
      set { SetAttribute<IfcDuctSilencerTypeEnum>("PredefinedType", value); }
   }
}
}
