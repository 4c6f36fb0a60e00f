/*
 * Property set that holds door lining dimensions: ten nullable decimal columns converted to length
 * measures, plus one optional shape aspect link. All are read after the base property set
 * definition loads.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDoorLiningProperties : IfcPropertySetDefinition
    {
        private IfcShapeAspect refShapeAspectStyle;

        public IfcPositiveLengthMeasure LiningDepth { get; private set; }
        public IfcPositiveLengthMeasure LiningThickness { get; private set; }
        public IfcPositiveLengthMeasure ThresholdDepth { get; private set; }
        public IfcPositiveLengthMeasure ThresholdThickness { get; private set; }
        public IfcPositiveLengthMeasure TransomThickness { get; private set; }
        /// <summary>
        /// The offsets use IfcLengthMeasure while the thicknesses and depths use
        /// IfcPositiveLengthMeasure. Moving a column between these groups changes which conversion
        /// its decimal goes through.
        /// </summary>
        public IfcLengthMeasure TransomOffset { get; private set; }
        public IfcLengthMeasure LiningOffset { get; private set; }
        public IfcLengthMeasure ThresholdOffset { get; private set; }
        public IfcPositiveLengthMeasure CasingThickness { get; private set; }
        public IfcPositiveLengthMeasure CasingDepth { get; private set; }
        public IfcShapeAspect ShapeAspectStyle { get { return refShapeAspectStyle == null ? null : ObjectStore.Get<IfcShapeAspect>(refShapeAspectStyle); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // Each measure cell may be DBNull, which gives a null decimal. No range check happens
            // here, so a negative value reaches the positive-measure conversion unchanged.
            LiningDepth = row.Field<decimal?>("LiningDepth");
            LiningThickness = row.Field<decimal?>("LiningThickness");
            ThresholdDepth = row.Field<decimal?>("ThresholdDepth");
            ThresholdThickness = row.Field<decimal?>("ThresholdThickness");
            TransomThickness = row.Field<decimal?>("TransomThickness");
            TransomOffset = row.Field<decimal?>("TransomOffset");
            LiningOffset = row.Field<decimal?>("LiningOffset");
            ThresholdOffset = row.Field<decimal?>("ThresholdOffset");
            CasingThickness = row.Field<decimal?>("CasingThickness");
            CasingDepth = row.Field<decimal?>("CasingDepth");
            var refShapeAspectStyle_Id = row.Field<int?>("ShapeAspectStyle");

            // A missing id leaves ShapeAspectStyle returning null.
            if (refShapeAspectStyle_Id.HasValue)
                refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>(refShapeAspectStyle_Id.Value, false);
        }
    }
}
