/*
 * Loads a stair flight's riser and tread counts and dimensions from one DataRow after the building
 * element's columns. The counts are plain int? values. The two lengths are read as decimal? and
 * converted by explicit casts to IfcPositiveLengthMeasure.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStairFlight : IfcBuildingElement
    #region Properties

    {
        public int? NumberOfRiser
        {
			get;
			private set;
        }
        public int? NumberOfTreads
        {
			get;
			private set;
        }
        public IfcPositiveLengthMeasure RiserHeight
        {
			get;
			private set;
        }
        public IfcPositiveLengthMeasure TreadLength
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // The counts stay null when the cell is DBNull, because they are read straight as int?
            // with no wrapper type.
            this.NumberOfRiser = row.Field<int?>("NumberOfRiser");
            this.NumberOfTreads = row.Field<int?>("NumberOfTreads");
            this.RiserHeight = (IfcPositiveLengthMeasure)row.Field<decimal?>("RiserHeight");
            this.TreadLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("TreadLength");
        }
    #endregion //LoadValues
    }
}
