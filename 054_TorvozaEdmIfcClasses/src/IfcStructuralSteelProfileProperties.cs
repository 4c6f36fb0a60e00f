/*
 * Adds steel shear areas and plastic shape factors per axis to the structural profile values,
 * loading the inherited sixteen columns first.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralSteelProfileProperties : IfcStructuralProfileProperties
    {
        public IfcAreaMeasure ShearAreaZ { get; private set; }

        public IfcAreaMeasure ShearAreaY { get; private set; }

        public IfcPositiveRatioMeasure PlasticShapeFactorY { get; private set; }

        public IfcPositiveRatioMeasure PlasticShapeFactorZ { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            ShearAreaZ = (IfcAreaMeasure)row.Field<decimal?>("ShearAreaZ");
            ShearAreaY = (IfcAreaMeasure)row.Field<decimal?>("ShearAreaY");
            // Shape factors convert to a positive ratio measure; the column is read as decimal?,
            // so DBNull arrives as null.
            PlasticShapeFactorY = (IfcPositiveRatioMeasure)row.Field<decimal?>("PlasticShapeFactorY");
            PlasticShapeFactorZ = (IfcPositiveRatioMeasure)row.Field<decimal?>("PlasticShapeFactorZ");
        }
    }
}
