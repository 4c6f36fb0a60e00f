/*
 * Loads a linear force load: three force components and three moment components along X, Y and Z.
 * Each is read as decimal? from a column of the same name and converted by an explicit cast to its
 * measure type. The IfcStructuralLoadStatic step runs first, and it reaches IfcStructuralLoad,
 * which reads Name.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadLinearForce : IfcStructuralLoadStatic
    #region Properties

    {
        public IfcLinearForceMeasure LinearForceX
        {
			get;
			private set;
        }
        public IfcLinearForceMeasure LinearForceY
        {
			get;
			private set;
        }
        public IfcLinearForceMeasure LinearForceZ
        {
			get;
			private set;
        }
        public IfcLinearMomentMeasure LinearMomentX
        {
			get;
			private set;
        }
        public IfcLinearMomentMeasure LinearMomentY
        {
			get;
			private set;
        }
        public IfcLinearMomentMeasure LinearMomentZ
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // A column missing from the row makes Field throw ArgumentException; a DBNull cell
            // yields null before the cast.
            this.LinearForceX = (IfcLinearForceMeasure)row.Field<decimal?>("LinearForceX");
            this.LinearForceY = (IfcLinearForceMeasure)row.Field<decimal?>("LinearForceY");
            this.LinearForceZ = (IfcLinearForceMeasure)row.Field<decimal?>("LinearForceZ");
            // The components are independent: any subset may be null, and no resultant or combined
            // value is computed here.
            this.LinearMomentX = (IfcLinearMomentMeasure)row.Field<decimal?>("LinearMomentX");
            this.LinearMomentY = (IfcLinearMomentMeasure)row.Field<decimal?>("LinearMomentY");
            this.LinearMomentZ = (IfcLinearMomentMeasure)row.Field<decimal?>("LinearMomentZ");
        }
    #endregion //LoadValues
    }
}
