/*
 * Loads a sphere's Radius from the row's decimal? column after the base primitive's columns,
 * converting it with the explicit cast to IfcPositiveLengthMeasure.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcSphere : IfcCsgPrimitive3D
    #region Properties

    {
        public IfcPositiveLengthMeasure Radius
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            this.Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");
        }
    #endregion //LoadValues
    }
}
