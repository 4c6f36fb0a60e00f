/*
 * Loads a planar force load's X, Y and Z components after the static load columns. Each is read as
 * decimal? and converted by an explicit cast to IfcPlanarForceMeasure.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadPlanarForce : IfcStructuralLoadStatic
    #region Properties

    {
        public IfcPlanarForceMeasure PlanarForceX
        {
			get;
			private set;
        }
        public IfcPlanarForceMeasure PlanarForceY
        {
			get;
			private set;
        }
        public IfcPlanarForceMeasure PlanarForceZ
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // Each axis is read on its own, so one DBNull cell does not affect the others.
            this.PlanarForceX = (IfcPlanarForceMeasure)row.Field<decimal?>("PlanarForceX");
            this.PlanarForceY = (IfcPlanarForceMeasure)row.Field<decimal?>("PlanarForceY");
            this.PlanarForceZ = (IfcPlanarForceMeasure)row.Field<decimal?>("PlanarForceZ");
        }
    #endregion //LoadValues
    }
}
