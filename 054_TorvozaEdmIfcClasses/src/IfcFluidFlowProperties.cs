using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFluidFlowProperties : IfcPropertySetDefinition
    {

        #region Attributes

        /// <summary>
        /// Six time series are held as untyped EdmUnknown ids and resolved as IfcTimeSeries on
        /// access. Fluid alone is a typed handle created through ObjectStore during loading. Each
        /// stays null when its column is null, and the matching property then returns null.
        /// </summary>
        private EdmUnknown refFlowConditionTimeSeries;
        private EdmUnknown refVelocityTimeSeries;
        private EdmUnknown refFlowrateTimeSeries;
        private IfcMaterial refFluid;
        private EdmUnknown refPressureTimeSeries;
        private EdmUnknown refWetBulbTemperatureTimeSeries;
        private EdmUnknown refTemperatureTimeSeries;

        #endregion

        #region Properties
        
        /// <summary>
        /// Identifies the source of the specified flow properties.
        /// </summary>
        public IfcPropertySourceEnum PropertySource { get; private set; }

        /// <summary>
        /// User-defined property source, used when PropertySource is set to USERDEFINED.
        /// </summary>
        public IfcLabel UserDefinedPropertySource { get; private set; }

        /// <summary>
        /// The value for temperature when a constant single value.
        /// </summary>
        public IfcThermodynamicTemperatureMeasure TemperatureSingleValue { get; private set; }

        /// <summary>
        /// The value for wet bulb temperature when a constant single value.
        /// </summary>
        public IfcThermodynamicTemperatureMeasure WetBulbTemperatureSingleValue { get; private set; }

        /// <summary>
        /// The value for flow condition when a constant single value.
        /// </summary>
        public IfcPositiveRatioMeasure FlowConditionSingleValue { get; private set; }

        /// <summary>
        /// The value of flow velocity when a constant single value.
        /// </summary>
        public IfcLinearVelocityMeasure VelocitySingleValue { get; private set; }

        /// <summary>
        /// The value of flow pressure when a constant single value.
        /// </summary>
        public IfcPressureMeasure PressureSingleValue { get; private set; }

        /// <summary>
        /// Flow condition, as defined by a time series.
        /// </summary>
        public IfcTimeSeries FlowConditionTimeSeries => refFlowConditionTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refFlowConditionTimeSeries);

        /// <summary>
        /// Velocity through cross section, as defined by a time series in accordance with IfcTimeSeries.
        /// </summary>
        public IfcTimeSeries VelocityTimeSeries => refVelocityTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refVelocityTimeSeries);

        /// <summary>
        /// Amount of fluid flow per unit time, as defined by a time series in accordance with IfcTimeSeries.
        /// </summary>
        public IfcTimeSeries FlowrateTimeSeries => refFlowrateTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refFlowrateTimeSeries);

        /// <summary>
        /// The material of which the flowing fluid consists.
        /// </summary>
        public IfcMaterial Fluid => refFluid == null ? null : ObjectStore.Get<IfcMaterial>(refFluid);

        /// <summary>
        /// Fluid pressure, as defined by a time series in accordance with IfcTimeSeries.
        /// </summary>
        public IfcTimeSeries PressureTimeSeries => refPressureTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refPressureTimeSeries);

        /// <summary>
        /// Fluid wet bulb temperature, as defined by a time series in accordance with IfcTimeSeries.
        /// </summary>
        public IfcTimeSeries WetBulbTemperatureTimeSeries => refWetBulbTemperatureTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refWetBulbTemperatureTimeSeries);

        /// <summary>
        /// Fluid temperature, as defined by a time series in accordance with IfcTimeSeries.
        /// </summary>
        public IfcTimeSeries TemperatureTimeSeries => refTemperatureTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refTemperatureTimeSeries);

        #endregion

        /// <summary>
        /// Each quantity can be given as a single value, a time series, or both. Both kinds are
        /// read independently, and nothing here enforces that only one is present.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPropertySource = row.Field<string>("PropertySource");
            // Uses System.Enum explicitly because this file has no using System. A null or empty
            // column keeps the enum default, and an unknown name throws before any later column is
            // read.
            if (!string.IsNullOrEmpty(iPropertySource)) PropertySource = (IfcPropertySourceEnum) System.Enum.Parse(typeof(IfcPropertySourceEnum), iPropertySource);
            // Read on every row whatever PropertySource holds, so it may hold a value even when
            // the source is not USERDEFINED.
            UserDefinedPropertySource = row.Field<string>("UserDefinedPropertySource");
            // The single values are nullable decimals; a null column passes null into each measure
            // conversion rather than zero. That keeps a missing reading distinct from a zero
            // reading.
            TemperatureSingleValue = row.Field<decimal?>("TemperatureSingleValue");
            WetBulbTemperatureSingleValue = row.Field<decimal?>("WetBulbTemperatureSingleValue");
            FlowConditionSingleValue = row.Field<decimal?>("FlowConditionSingleValue");
            VelocitySingleValue = row.Field<decimal?>("VelocitySingleValue");
            PressureSingleValue = row.Field<decimal?>("PressureSingleValue");
            var iFlowConditionTimeSeries = row.Field<int?>("FlowConditionTimeSeries");
            // Only the id is wrapped here; the time series is fetched from ObjectStore when its
            // property is read.
            if (iFlowConditionTimeSeries.HasValue) refFlowConditionTimeSeries = new EdmUnknown(iFlowConditionTimeSeries.Value);
            var iVelocityTimeSeries = row.Field<int?>("VelocityTimeSeries");
            if (iVelocityTimeSeries.HasValue) refVelocityTimeSeries = new EdmUnknown(iVelocityTimeSeries.Value);
            var iFlowrateTimeSeries = row.Field<int?>("FlowrateTimeSeries");
            if (iFlowrateTimeSeries.HasValue) refFlowrateTimeSeries = new EdmUnknown(iFlowrateTimeSeries.Value);
            var iFluid = row.Field<int?>("Fluid");
            // Fluid is registered as an IfcMaterial handle without full loading, unlike the time
            // series, which are wrapped as untyped ids.
            if (iFluid.HasValue) refFluid = ObjectStore.Get<IfcMaterial>(iFluid.Value, false);
            var iPressureTimeSeries = row.Field<int?>("PressureTimeSeries");
            if (iPressureTimeSeries.HasValue) refPressureTimeSeries = new EdmUnknown(iPressureTimeSeries.Value);
            var iWetBulbTemperatureTimeSeries = row.Field<int?>("WetBulbTemperatureTimeSeries");
            if (iWetBulbTemperatureTimeSeries.HasValue) refWetBulbTemperatureTimeSeries = new EdmUnknown(iWetBulbTemperatureTimeSeries.Value);
            var iTemperatureTimeSeries = row.Field<int?>("TemperatureTimeSeries");
            if (iTemperatureTimeSeries.HasValue) refTemperatureTimeSeries = new EdmUnknown(iTemperatureTimeSeries.Value);
        }
    }
}
