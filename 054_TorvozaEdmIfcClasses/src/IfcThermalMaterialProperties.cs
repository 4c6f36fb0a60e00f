using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// The definition of properties related to heat flow and capacity.
    /// </summary>
    /// <remarks>
    /// The physical implications of the individual properties are defined within the IFC Application Guide. 
    /// The properties are extended in terms of boiling, freezing as well as the thermal conductivity.
    /// </remarks>
    public class IfcThermalMaterialProperties : IfcMaterialProperties
    {
        /// <summary>
        /// Heat energy required to raise the temperature of a mass of gram mole of the material by one degree Kelvin (at constant pressure).
        /// </summary>
        public IfcSpecificHeatCapacityMeasure SpecificHeatCapacity { get; private set; }

        /// <summary>
        /// NOTE: Equivalent to “EvaporatingTemperature”
        /// </summary>
        public IfcThermodynamicTemperatureMeasure BoilingPoint { get; private set; }

        /// <summary>
        /// NOTE: Equivalent to “LiquefyingTemperature”.
        /// </summary>
        public IfcThermodynamicTemperatureMeasure FreezingPoint { get; private set; }

        /// <summary>
        /// Measured intensity of heat flow. It is defined as time rate of heat transfer per unit temperature gradient and as heat
        /// transfer per unit temperature differential respectively.
        /// </summary>
        public IfcThermalConductivityMeasure ThermalConductivity { get; private set; }

        /// <summary>
        /// Loads the material properties first, then the four thermal measures.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // Each measure is read as decimal? so null cells do not throw in Field before the
            // cast.
            this.SpecificHeatCapacity = (IfcSpecificHeatCapacityMeasure) row.Field<decimal?>("SpecificHeatCapacity");
            // Boiling and freezing points share the temperature measure type.
            this.BoilingPoint = (IfcThermodynamicTemperatureMeasure) row.Field<decimal?>("BoilingPoint");
            this.FreezingPoint = (IfcThermodynamicTemperatureMeasure) row.Field<decimal?>("FreezingPoint");
            this.ThermalConductivity = (IfcThermalConductivityMeasure) row.Field<decimal?>("ThermalConductivity");
        }
    }
}
