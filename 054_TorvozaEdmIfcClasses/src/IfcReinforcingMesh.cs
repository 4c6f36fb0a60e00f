/*
 * Loads a reinforcing mesh record from a DataRow. After the base class reads the inherited
 * columns, eight nullable decimal columns are copied into read-only measures for the mesh size and
 * for its longitudinal and transverse bars. The setters are private, so these values are set only
 * here.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcReinforcingMesh : IfcReinforcingElement
    {
        public IfcPositiveLengthMeasure MeshLength { get; private set; }
        public IfcPositiveLengthMeasure MeshWidth { get; private set; }
        public IfcPositiveLengthMeasure LongitudinalBarNominalDiameter { get; private set; }
        public IfcPositiveLengthMeasure TransverseBarNominalDiameter { get; private set; }
        public IfcAreaMeasure LongitudinalBarCrossSectionArea { get; private set; }
        public IfcAreaMeasure TransverseBarCrossSectionArea { get; private set; }
        public IfcPositiveLengthMeasure LongitudinalBarSpacing { get; private set; }
        public IfcPositiveLengthMeasure TransverseBarSpacing { get; private set; }

        /// <summary>
        /// Each column is read by name. A column missing from the row's table throws an
        /// ArgumentException, while a DBNull cell yields a null decimal.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            MeshLength = row.Field<decimal?>("MeshLength");
            MeshWidth = row.Field<decimal?>("MeshWidth");
            LongitudinalBarNominalDiameter = row.Field<decimal?>("LongitudinalBarNominalDiameter");
            TransverseBarNominalDiameter = row.Field<decimal?>("TransverseBarNominalDiameter");
            LongitudinalBarCrossSectionArea = row.Field<decimal?>("LongitudinalBarCrossSectionArea");
            TransverseBarCrossSectionArea = row.Field<decimal?>("TransverseBarCrossSectionArea");
            LongitudinalBarSpacing = row.Field<decimal?>("LongitudinalBarSpacing");
            TransverseBarSpacing = row.Field<decimal?>("TransverseBarSpacing");
        }
    }
}
