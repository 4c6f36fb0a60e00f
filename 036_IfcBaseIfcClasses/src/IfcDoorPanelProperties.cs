/*
 * Describes one door panel as a property set: its depth, width ratio, operation, position and an
 * optional shape aspect. Scalar values live in the inherited Attributes table. The two enum
 * properties accept either a boxed enum or its exact member name, and return a fixed member when
 * neither matches. The shape aspect is cached in a field that LoadValues fills from the row id,
 * and each read resolves it through ObjectStore.
 */
using System;
using System.Data;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcDoorPanelProperties : IfcPropertySetDefinition {
   public IfcPositiveLengthMeasure  PanelDepth {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["PanelDepth"]; }
      set { SetAttribute<double?>("PanelDepth", value); }
   }
   public IfcDoorPanelOperationEnum  PanelOperation {
      get {
         object attr = Attributes["PanelOperation"];
         // Enum.IsDefined on a string compares member names case-sensitively. A lowercase name or
         // a numeric string such as "1" therefore does not match and drops to the later branches.
         // The IsDefined check also keeps Enum.Parse from throwing on unknown names.
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcDoorPanelOperationEnum), attr)) return (IfcDoorPanelOperationEnum)Enum.Parse(typeof(IfcDoorPanelOperationEnum), (string)attr);
         if (attr is IfcDoorPanelOperationEnum) return (IfcDoorPanelOperationEnum)attr;
         // Any unset or unrecognised value reads as SWINGING, so a caller cannot tell a stored
         // SWINGING from a missing one.
         return IfcDoorPanelOperationEnum.SWINGING;
      }
      // The setter stores the boxed enum, which the second getter branch returns. The string
      // branch serves values held as member names.
      set { SetAttribute<IfcDoorPanelOperationEnum>("PanelOperation", value); }
   }
   public IfcNormalisedRatioMeasure  PanelWidth {
      // This value is a normalised ratio rather than a length, but it is stored as a double in the
      // same way.
      get { return (IfcNormalisedRatioMeasure)(double?)Attributes["PanelWidth"]; }
      set { SetAttribute<double?>("PanelWidth", value); }
   }
   public IfcDoorPanelPositionEnum  PanelPosition {
      get {
         object attr = Attributes["PanelPosition"];
         if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcDoorPanelPositionEnum), attr)) return (IfcDoorPanelPositionEnum)Enum.Parse(typeof(IfcDoorPanelPositionEnum), (string)attr);
         if (attr is IfcDoorPanelPositionEnum) return (IfcDoorPanelPositionEnum)attr;
         // The same rule applies here: anything that does not resolve to a member reads as LEFT.
         return IfcDoorPanelPositionEnum.LEFT;
      }
      set { SetAttribute<IfcDoorPanelPositionEnum>("PanelPosition", value); }
   }
   IfcShapeAspect refShapeAspectStyle;
   public  IfcShapeAspect ShapeAspectStyle {
      get { if (refShapeAspectStyle == null) return null; return ObjectStore.Get<IfcShapeAspect>((IInstance)refShapeAspectStyle); }
      set { ObjectStore.SetInstanceAttribute<IfcShapeAspect>(this, "ShapeAspectStyle", value); refShapeAspectStyle = value; }
   }


   #region IInstance
   override protected void LoadValues(DataRow row) {
      base.LoadValues(row);
      long? longValue;
      // A DBNull column leaves the cached reference untouched. A present id is narrowed to int and
      // resolved through ObjectStore.
      longValue = row.Field<long?>("ShapeAspectStyle"); if (longValue != null) refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>((int)longValue.Value, false, (DataRow)null);
   }
   #endregion
}
}
