/*
 * Loads a single force load: three force components cast to IfcForceMeasure and three moments cast
 * to IfcTorqueMeasure, each from a decimal? column of the same name. The static load step, and
 * through it Name, is loaded first.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadSingleForce : IfcStructuralLoadStatic
    #region Properties

    {
        public IfcForceMeasure ForceX
        {
			get;
			private set;
        }
        public IfcForceMeasure ForceY
        {
			get;
			private set;
        }
        public IfcForceMeasure ForceZ
        {
			get;
			private set;
        }
        public IfcTorqueMeasure MomentX
        {
			get;
			private set;
        }
        public IfcTorqueMeasure MomentY
        {
			get;
			private set;
        }
        public IfcTorqueMeasure MomentZ
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            this.ForceX = (IfcForceMeasure)row.Field<decimal?>("ForceX");
            this.ForceY = (IfcForceMeasure)row.Field<decimal?>("ForceY");
            this.ForceZ = (IfcForceMeasure)row.Field<decimal?>("ForceZ");
            // The moments use IfcTorqueMeasure, unlike the linear moments of
            // IfcStructuralLoadLinearForce; each column may be DBNull independently.
            this.MomentX = (IfcTorqueMeasure)row.Field<decimal?>("MomentX");
            this.MomentY = (IfcTorqueMeasure)row.Field<decimal?>("MomentY");
            this.MomentZ = (IfcTorqueMeasure)row.Field<decimal?>("MomentZ");
        }
    #endregion //LoadValues
    }
}
