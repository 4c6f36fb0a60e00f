using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFailureConnectionCondition : IfcStructuralConnectionCondition
    {

        /// <summary>
        /// Failure force in tensile X-direction.
        /// </summary>
        public IfcForceMeasure TensionFailureX { get; private set; }

        /// <summary>
        /// Failure force in tensile Y-direction.
        /// </summary>
        public IfcForceMeasure TensionFailureY { get; private set; }

        /// <summary>
        /// Failure force in tensile Z-direction.
        /// </summary>
        public IfcForceMeasure TensionFailureZ { get; private set; }

        /// <summary>
        /// Failure force in compressive X-direction.
        /// </summary>
        public IfcForceMeasure CompressionFailureX { get; private set; }

        /// <summary>
        /// Failure force in compressive Y-direction.
        /// </summary>
        public IfcForceMeasure CompressionFailureY { get; private set; }

        /// <summary>
        /// Failure force in compressive Z-direction.
        /// </summary>
        public IfcForceMeasure CompressionFailureZ { get; private set; }

        /// <summary>
        /// Reads the six failure forces after the base Name; each column is read as a nullable
        /// decimal, so a missing force arrives as null.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            // Each value goes through the conversion from decimal? to IfcForceMeasure, so a null
            // column passes null into that conversion rather than zero.
            TensionFailureX = row.Field<decimal?>("TensionFailureX");
            TensionFailureY = row.Field<decimal?>("TensionFailureY");
            TensionFailureZ = row.Field<decimal?>("TensionFailureZ");
            CompressionFailureX = row.Field<decimal?>("CompressionFailureX");
            CompressionFailureY = row.Field<decimal?>("CompressionFailureY");
            CompressionFailureZ = row.Field<decimal?>("CompressionFailureZ");
        }
    }
}
