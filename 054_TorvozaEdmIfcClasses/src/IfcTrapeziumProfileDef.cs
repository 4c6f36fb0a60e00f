using System.Data;
using System.Linq;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A profile definition with the outline given as an isosceles trapezium. It is an uniaxially symmetric profile.
    /// </summary>
    public class IfcTrapeziumProfileDef : IfcParameterizedProfileDef
    {
        /// <summary>
        /// Bottom X dimension.
        /// </summary>
        public IfcPositiveLengthMeasure BottomXDim { get; private set; }
        
        /// <summary>
        /// Top X dimension.
        /// </summary>
        public IfcPositiveLengthMeasure TopXDim { get; private set; }
        
        /// <summary>
        /// Y dimension.
        /// </summary>
        public IfcPositiveLengthMeasure YDim { get; private set; }
        
        /// <summary>
        /// Offset of the top side in the direction referenced from the bottom side. If 0 the trapezium is isosceles.
        /// </summary>
        public IfcLengthMeasure TopXOffset { get; private set; }
        
        /// <summary>
        /// Loads the base profile values, then the four trapezium dimensions.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            this.BottomXDim = (IfcPositiveLengthMeasure) row.Field<decimal?>("BottomXDim");
            this.TopXDim = (IfcPositiveLengthMeasure) row.Field<decimal?>("TopXDim");
            this.YDim = (IfcPositiveLengthMeasure) row.Field<decimal?>("YDim");
            // TopXOffset is a plain length, not a positive one, since the offset may be zero or
            // negative.
            this.TopXOffset = (IfcLengthMeasure) row.Field<decimal?>("TopXOffset");
        }
    }
}
