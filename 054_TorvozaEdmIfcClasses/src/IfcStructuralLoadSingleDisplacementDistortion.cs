/*
 * Adds a Distortion value, read as decimal? and cast to IfcCurvatureMeasure, after all six
 * displacement components have been loaded by the base.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLoadSingleDisplacementDistortion : IfcStructuralLoadSingleDisplacement
    #region Properties

    {
        public IfcCurvatureMeasure Distortion
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            this.Distortion = (IfcCurvatureMeasure)row.Field<decimal?>("Distortion");
        }
    #endregion //LoadValues
    }
}
