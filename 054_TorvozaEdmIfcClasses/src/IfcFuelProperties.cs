using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFuelProperties : IfcMaterialProperties
    {

        #region Properties
        
        /// <summary>
        /// Temperature at which the material burns.
        /// </summary>
        public IfcThermodynamicTemperatureMeasure CombustionTemperature { get; private set; }

        /// <summary>
        /// Mass fraction of carbon content in fuel.
        /// </summary>
        public IfcPositiveRatioMeasure CarbonContent { get; private set; }

        /// <summary>
        /// Lower heating value (net calorific value) of the fuel.
        /// </summary>
        public IfcHeatingValueMeasure LowerHeatingValue { get; private set; }

        /// <summary>
        /// Higher heating value (gross calorific value) of the fuel.
        /// </summary>
        public IfcHeatingValueMeasure HigherHeatingValue { get; private set; }

        #endregion

        /// <summary>
        /// Reads four optional fuel values after the base material properties. Each column is a
        /// nullable decimal, so a missing value passes null into its measure conversion rather than
        /// zero.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            CombustionTemperature = row.Field<decimal?>("CombustionTemperature");
            // Taken as stored with no range check; a value outside what the ratio measure allows
            // is not rejected here.
            CarbonContent = row.Field<decimal?>("CarbonContent");
            LowerHeatingValue = row.Field<decimal?>("LowerHeatingValue");
            // Lower and higher heating values are read independently, and their relative order is
            // not checked.
            HigherHeatingValue = row.Field<decimal?>("HigherHeatingValue");
        }
    }
}
