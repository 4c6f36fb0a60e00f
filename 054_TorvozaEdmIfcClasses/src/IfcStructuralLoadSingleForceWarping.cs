/*
 * Adds a WarpingMoment, read as decimal? and cast to IfcWarpingMomentMeasure, after the six force
 * and moment components of the base single force.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadSingleForceWarping : IfcStructuralLoadSingleForce
    #region Properties

    {
        public IfcWarpingMomentMeasure WarpingMoment
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            this.WarpingMoment = (IfcWarpingMomentMeasure)row.Field<decimal?>("WarpingMoment");
        }
    #endregion //LoadValues
    }
}
