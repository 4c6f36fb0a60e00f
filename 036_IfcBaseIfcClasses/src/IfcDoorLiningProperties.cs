/*
 * Stores a door's lining, threshold, transom and casing dimensions as a property set, along with
 * one reference to a shape aspect. Each dimension sits in the inherited Attributes table under its
 * own property name. A getter reads a dimension by unboxing it to double? and converting it to the
 * measure type. The shape aspect is held in a cached field that LoadValues fills from the row's
 * id, and the property resolves it again through ObjectStore on every read.
 */
using System.Data;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcDoorLiningProperties : IfcPropertySetDefinition {
   public IfcPositiveLengthMeasure  LiningDepth {
      // Unboxing needs an exact boxed double or a null. A boxed int or float stored under this key
      // would throw InvalidCastException here rather than convert. The same holds for every
      // dimension in this class.
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["LiningDepth"]; }
      set { SetAttribute<double?>("LiningDepth", value); }
   }
   public IfcPositiveLengthMeasure  LiningThickness {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["LiningThickness"]; }
      set { SetAttribute<double?>("LiningThickness", value); }
   }
   public IfcPositiveLengthMeasure  ThresholdDepth {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["ThresholdDepth"]; }
      set { SetAttribute<double?>("ThresholdDepth", value); }
   }
   public IfcPositiveLengthMeasure  ThresholdThickness {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["ThresholdThickness"]; }
      set { SetAttribute<double?>("ThresholdThickness", value); }
   }
   public IfcPositiveLengthMeasure  TransomThickness {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["TransomThickness"]; }
      set { SetAttribute<double?>("TransomThickness", value); }
   }
   /// <summary>
   /// The three offsets use IfcLengthMeasure, while the thicknesses and depths use
   /// IfcPositiveLengthMeasure; all of them are stored as double? in the same way.
   /// </summary>
   public IfcLengthMeasure  TransomOffset {
      get { return (IfcLengthMeasure)(double?)Attributes["TransomOffset"]; }
      set { SetAttribute<double?>("TransomOffset", value); }
   }
   public IfcLengthMeasure  LiningOffset {
      get { return (IfcLengthMeasure)(double?)Attributes["LiningOffset"]; }
      set { SetAttribute<double?>("LiningOffset", value); }
   }
   public IfcLengthMeasure  ThresholdOffset {
      get { return (IfcLengthMeasure)(double?)Attributes["ThresholdOffset"]; }
      set { SetAttribute<double?>("ThresholdOffset", value); }
   }
   public IfcPositiveLengthMeasure  CasingThickness {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["CasingThickness"]; }
      set { SetAttribute<double?>("CasingThickness", value); }
   }
   public IfcPositiveLengthMeasure  CasingDepth {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["CasingDepth"]; }
      set { SetAttribute<double?>("CasingDepth", value); }
   }
   IfcShapeAspect refShapeAspectStyle;
   public  IfcShapeAspect ShapeAspectStyle {
      // A null field means no reference was set or loaded. Otherwise the cached instance is passed
      // back through ObjectStore, so the read goes through the store rather than returning the
      // field directly.
      get { if (refShapeAspectStyle == null) return null; return ObjectStore.Get<IfcShapeAspect>((IInstance)refShapeAspectStyle); }
      // The store is written before the field. If SetInstanceAttribute throws, the cached field
      // keeps its previous value.
      set { ObjectStore.SetInstanceAttribute<IfcShapeAspect>(this, "ShapeAspectStyle", value); refShapeAspectStyle = value; }
   }


   #region IInstance
   /// <summary>
   /// The base load runs first so inherited attributes are in place; this override then fills only
   /// the reference field.
   /// </summary>
   override protected void LoadValues(DataRow row) {
      base.LoadValues(row);
      long? longValue;
      // Field<long?> maps a DBNull column to null, and in that case the cached reference is left
      // as it was. Otherwise the id is narrowed to int and looked up in the store.
      longValue = row.Field<long?>("ShapeAspectStyle"); if (longValue != null) refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>((int)longValue.Value, false, (DataRow)null);
   }
   #endregion
}
}
