/*
 * Loads a single displacement load: three translations read into IfcLengthMeasure and three
 * rotations read into IfcPlaneAngleMeasure, each from a decimal? column of the same name. The
 * IfcStructuralLoadStatic step runs first.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadSingleDisplacement : IfcStructuralLoadStatic
    #region Properties

    {
        public IfcLengthMeasure DisplacementX
        {
			get;
			private set;
        }
        public IfcLengthMeasure DisplacementY
        {
			get;
			private set;
        }
        public IfcLengthMeasure DisplacementZ
        {
			get;
			private set;
        }
        public IfcPlaneAngleMeasure RotationalDisplacementRX
        {
			get;
			private set;
        }
        public IfcPlaneAngleMeasure RotationalDisplacementRY
        {
			get;
			private set;
        }
        public IfcPlaneAngleMeasure RotationalDisplacementRZ
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // A DBNull cell gives null from Field<decimal?> before the explicit cast; a missing
            // column throws ArgumentException.
            this.DisplacementX = (IfcLengthMeasure)row.Field<decimal?>("DisplacementX");
            this.DisplacementY = (IfcLengthMeasure)row.Field<decimal?>("DisplacementY");
            this.DisplacementZ = (IfcLengthMeasure)row.Field<decimal?>("DisplacementZ");
            // Rotations are read into IfcPlaneAngleMeasure and passed through as stored, with no
            // unit conversion in this method.
            this.RotationalDisplacementRX = (IfcPlaneAngleMeasure)row.Field<decimal?>("RotationalDisplacementRX");
            this.RotationalDisplacementRY = (IfcPlaneAngleMeasure)row.Field<decimal?>("RotationalDisplacementRY");
            this.RotationalDisplacementRZ = (IfcPlaneAngleMeasure)row.Field<decimal?>("RotationalDisplacementRZ");
        }
    #endregion //LoadValues
    }
}
