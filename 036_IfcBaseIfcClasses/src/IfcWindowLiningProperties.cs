/*
 * Describes window lining dimensions: four thicknesses and depths as positive lengths and four
 * transom and mullion offsets as normalised ratios, all held in the Attributes store as nullable
 * doubles. A ShapeAspectStyle reference is kept separately as a cached object, written through
 * ObjectStore by its setter and restored by LoadValues from its DataRow column after the base
 * class loads.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcWindowLiningProperties : IfcPropertySetDefinition {
        /// <summary>
        /// Null until set or loaded, in which case ShapeAspectStyle returns null without querying
        /// ObjectStore.
        /// </summary>
        private IfcShapeAspect refShapeAspectStyle;
        public IfcPositiveLengthMeasure LiningDepth {
            get {
                // Unboxes the stored object to double? and converts it, so only null or a boxed
                // double can be read here.
                return (IfcPositiveLengthMeasure)(double?)Attributes["LiningDepth"];
            }
            set {
                this.SetAttribute<double?>("LiningDepth", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure LiningThickness {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["LiningThickness"];
            }
            set {
                this.SetAttribute<double?>("LiningThickness", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure TransomThickness {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["TransomThickness"];
            }
            set {
                this.SetAttribute<double?>("TransomThickness", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure MullionThickness {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["MullionThickness"];
            }
            set {
                this.SetAttribute<double?>("MullionThickness", (double?)value);
            }
        }
        public IfcNormalisedRatioMeasure FirstTransomOffset {
            get {
                // The four offsets use IfcNormalisedRatioMeasure but share the same double?
                // storage as the length properties.
                return (IfcNormalisedRatioMeasure)(double?)Attributes["FirstTransomOffset"];
            }
            set {
                this.SetAttribute<double?>("FirstTransomOffset", (double?)value);
            }
        }
        public IfcNormalisedRatioMeasure SecondTransomOffset {
            get {
                return (IfcNormalisedRatioMeasure)(double?)Attributes["SecondTransomOffset"];
            }
            set {
                this.SetAttribute<double?>("SecondTransomOffset", (double?)value);
            }
        }
        public IfcNormalisedRatioMeasure FirstMullionOffset {
            get {
                return (IfcNormalisedRatioMeasure)(double?)Attributes["FirstMullionOffset"];
            }
            set {
                this.SetAttribute<double?>("FirstMullionOffset", (double?)value);
            }
        }
        public IfcNormalisedRatioMeasure SecondMullionOffset {
            get {
                return (IfcNormalisedRatioMeasure)(double?)Attributes["SecondMullionOffset"];
            }
            set {
                this.SetAttribute<double?>("SecondMullionOffset", (double?)value);
            }
        }
        public IfcShapeAspect ShapeAspectStyle {
            get {
                if (refShapeAspectStyle == null) {
                    return null;
                } else return ObjectStore.Get<IfcShapeAspect>(refShapeAspectStyle);
            }
            set {
                // The store is written before the cached field, so a failing store call leaves the
                // previous reference readable.
                ObjectStore.SetInstanceAttribute<IfcShapeAspect>(this, "ShapeAspectStyle", value);
                refShapeAspectStyle = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            // A null column leaves the reference unset; a value is resolved at once through
            // ObjectStore.Get.
            long? t = row.Field<long?>("ShapeAspectStyle");
            if (t.HasValue) {
                refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>((int)t.Value);
            }
        }
    }
}
