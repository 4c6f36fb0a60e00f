/*
 * Loads parameterised profile rows. IfcParameterizedProfileDef reads a 2D Position reference after
 * the IfcProfileDef columns. IfcIShapeProfileDef then reads five I-section dimensions, and
 * IfcAsymmetricIShapeProfileDef reads four more top-flange and centre-of-gravity values. Each
 * level calls base first, so an asymmetric row must supply every column from all three levels.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;

    /// <summary>
    /// Position stays null when its column is DBNull; otherwise the stored reference is resolved
    /// through ObjectStore in the getter.
    /// </summary>
    public abstract class IfcParameterizedProfileDef : IfcProfileDef
    {
        private IfcAxis2Placement2D refPosition;

        public IfcAxis2Placement2D Position
        {
            get
            {
                return this.refPosition == null ? null : ObjectStore.Get<IfcAxis2Placement2D>(refPosition);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            if (row.Field<int?>("Position").HasValue)
            {
                this.refPosition = ObjectStore.Get<IfcAxis2Placement2D>(row.Field<int?>("Position").Value, false);
            }
        }
    }

    /// <summary>
    /// Symmetric I-section dimensions, each read from a nullable decimal column.
    /// </summary>
    public class IfcIShapeProfileDef : IfcParameterizedProfileDef
    {
        public IfcPositiveLengthMeasure OverallWidth
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure OverallDepth
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure WebThickness
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure FlangeThickness
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure FilletRadius
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // A DBNull column gives a null decimal here, so any dimension may be absent.
            this.OverallWidth = row.Field<decimal?>("OverallWidth");
            this.OverallDepth = row.Field<decimal?>("OverallDepth");
            this.WebThickness = row.Field<decimal?>("WebThickness");
            this.FlangeThickness = row.Field<decimal?>("FlangeThickness");
            this.FilletRadius = row.Field<decimal?>("FilletRadius");
        }
    }

    /// <summary>
    /// Extends the symmetric section rather than replacing it, so the inherited five dimensions are
    /// read before the four top-flange values.
    /// </summary>
    public class IfcAsymmetricIShapeProfileDef : IfcIShapeProfileDef
    {
        public IfcPositiveLengthMeasure TopFlangeWidth
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure TopFlangeThickness
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure TopFlangeFilletRadius
        {
            get;
            private set;
        }

        public IfcPositiveLengthMeasure CentreOfGravityInY
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // These four columns are read only after the parent's five, following the base-first
            // order.
            this.TopFlangeWidth = row.Field<decimal?>("TopFlangeWidth");
            this.TopFlangeThickness = row.Field<decimal?>("TopFlangeThickness");
            this.TopFlangeFilletRadius = row.Field<decimal?>("TopFlangeFilletRadius");
            this.CentreOfGravityInY = row.Field<decimal?>("CentreOfGravityInY");
        }
    }
}
