/*
 * Loads a temperature load's three temperature differences, one constant and two along Y and Z,
 * each read as decimal? and cast to IfcThermodynamicTemperatureMeasure. The static load columns
 * are loaded first.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadTemperature : IfcStructuralLoadStatic
    #region Properties

    {
        public IfcThermodynamicTemperatureMeasure DeltaT_Constant
        {
			get;
			private set;
        }
        public IfcThermodynamicTemperatureMeasure DeltaT_Y
        {
			get;
			private set;
        }
        public IfcThermodynamicTemperatureMeasure DeltaT_Z
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // Column names keep the underscore, as in DeltaT_Constant, so they must match the
            // row's columns exactly.
            this.DeltaT_Constant = (IfcThermodynamicTemperatureMeasure)row.Field<decimal?>("DeltaT_Constant");
            this.DeltaT_Y = (IfcThermodynamicTemperatureMeasure)row.Field<decimal?>("DeltaT_Y");
            this.DeltaT_Z = (IfcThermodynamicTemperatureMeasure)row.Field<decimal?>("DeltaT_Z");
        }
    #endregion //LoadValues
    }
}
