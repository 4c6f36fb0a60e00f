/*
 * Loads two device types whose only own column is a PredefinedType enum name, and a material
 * properties class with five decimal measures, each after running the base LoadValues on the same
 * DataRow.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
    public class IfcHeatExchangerType : IfcEnergyConversionDeviceType
    {
        public IfcHeatExchangerTypeEnum PredefinedType { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // A null or empty PredefinedType keeps the enum's default value; otherwise Enum.Parse
            // converts the name and throws ArgumentException if it is not a member.
            // IfcHumidifierType below follows the same rule.
            string sPredefinedType = row.Field<string>("PredefinedType");
            if (!string.IsNullOrEmpty(sPredefinedType)) { this.PredefinedType = (IfcHeatExchangerTypeEnum)Enum.Parse(typeof(IfcHeatExchangerTypeEnum), sPredefinedType); }
        }
    }
    public class IfcHumidifierType : IfcEnergyConversionDeviceType
    {
        public IfcHumidifierTypeEnum PredefinedType { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            string sPredefinedType = row.Field<string>("PredefinedType");
            if (!string.IsNullOrEmpty(sPredefinedType)) { this.PredefinedType = (IfcHumidifierTypeEnum)Enum.Parse(typeof(IfcHumidifierTypeEnum), sPredefinedType); }
        }
    }
    public class IfcHygroscopicMaterialProperties : IfcMaterialProperties
    {
        public IfcPositiveRatioMeasure UpperVaporResistanceFactor { get; private set; }
        public IfcPositiveRatioMeasure LowerVaporResistanceFactor { get; private set; }
        public IfcIsothermalMoistureCapacityMeasure IsothermalMoistureCapacity { get; private set; }
        public IfcVaporPermeabilityMeasure VaporPermeability { get; private set; }
        public IfcMoistureDiffusivityMeasure MoistureDiffusivity { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // Each measure is read as decimal? and handed to its type's explicit cast, so a DBNull
            // column reaches the cast as null rather than being skipped.
            this.UpperVaporResistanceFactor = (IfcPositiveRatioMeasure)row.Field<decimal?>("UpperVaporResistanceFactor");
            this.LowerVaporResistanceFactor = (IfcPositiveRatioMeasure)row.Field<decimal?>("LowerVaporResistanceFactor");
            this.IsothermalMoistureCapacity = (IfcIsothermalMoistureCapacityMeasure)row.Field<decimal?>("IsothermalMoistureCapacity");
            this.VaporPermeability = (IfcVaporPermeabilityMeasure)row.Field<decimal?>("VaporPermeability");
            this.MoistureDiffusivity = (IfcMoistureDiffusivityMeasure)row.Field<decimal?>("MoistureDiffusivity");
        }
    }
}
