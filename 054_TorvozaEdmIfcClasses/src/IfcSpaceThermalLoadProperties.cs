/*
 * Holds a thermal load property set read from one DataRow. LoadValues lets the base set definition
 * load its columns first, then fills the measures, labels and three enums from columns of the same
 * names. The time-series link is kept only as a row id. The ThermalLoadTimeSeriesValues getter
 * turns that id into an object through ObjectStore on each read, so nothing is fetched at load
 * time and the getter returns null until LoadValues has stored an id.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcSpaceThermalLoadProperties : IfcPropertySetDefinition
    #region Properties

    {
        public IfcPositiveRatioMeasure ApplicableValueRatio
        {
			get;
			private set;
        }
        public IfcThermalLoadSourceEnum ThermalLoadSource
        {
			get;
			private set;
        }
        public IfcPropertySourceEnum PropertySource
        {
			get;
			private set;
        }
        public IfcText SourceDescription
        {
			get;
			private set;
        }
        public IfcPowerMeasure MaximumValue
        {
			get;
			private set;
        }
        public IfcPowerMeasure MinimumValue
        {
			get;
			private set;
        }
        public IfcLabel UserDefinedThermalLoadSource
        {
			get;
			private set;
        }
        public IfcLabel UserDefinedPropertySource
        {
			get;
			private set;
        }
        public IfcThermalLoadTypeEnum ThermalLoadType
        {
			get;
			private set;
        }
		/// <summary>
		/// Row id of the linked time series, wrapped in EdmUnknown; it stays null when the column
		/// is empty, which the getter reports as no series.
		/// </summary>
		private EdmUnknown refThermalLoadTimeSeriesValues;
		public IfcTimeSeries ThermalLoadTimeSeriesValues
		{
			get
			{
				if (refThermalLoadTimeSeriesValues == null)
				    return null;

				return ObjectStore.Get<IfcTimeSeries>(refThermalLoadTimeSeriesValues);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            this.ApplicableValueRatio = (IfcPositiveRatioMeasure)row.Field<decimal?>("ApplicableValueRatio");
            var EnumThermalLoadSource = row.Field<string>("ThermalLoadSource");
            // A null or empty cell skips parsing and leaves ThermalLoadSource as it was, which on
            // a new object is the enum default; otherwise Enum.Parse matches member names
            // case-sensitively and throws ArgumentException for text that names no member.
            if (!string.IsNullOrEmpty(EnumThermalLoadSource))
            {
                this.ThermalLoadSource = (IfcThermalLoadSourceEnum)Enum.Parse(typeof(IfcThermalLoadSourceEnum), EnumThermalLoadSource);
            }
            var EnumPropertySource = row.Field<string>("PropertySource");
            if (!string.IsNullOrEmpty(EnumPropertySource))
            {
                this.PropertySource = (IfcPropertySourceEnum)Enum.Parse(typeof(IfcPropertySourceEnum), EnumPropertySource);
            }
            this.SourceDescription = (IfcText)row.Field<string>("SourceDescription");
            this.MaximumValue = (IfcPowerMeasure)row.Field<decimal?>("MaximumValue");
            this.MinimumValue = (IfcPowerMeasure)row.Field<decimal?>("MinimumValue");
            this.UserDefinedThermalLoadSource = (IfcLabel)row.Field<string>("UserDefinedThermalLoadSource");
            this.UserDefinedPropertySource = (IfcLabel)row.Field<string>("UserDefinedPropertySource");
            var EnumThermalLoadType = row.Field<string>("ThermalLoadType");
            if (!string.IsNullOrEmpty(EnumThermalLoadType))
            {
                this.ThermalLoadType = (IfcThermalLoadTypeEnum)Enum.Parse(typeof(IfcThermalLoadTypeEnum), EnumThermalLoadType);
            }
            // Read as int? so a DBNull cell gives null instead of throwing; only an id that is
            // present gets wrapped for the later lookup.
            var RefThermalLoadTimeSeriesValues = row.Field<int?>("ThermalLoadTimeSeriesValues");
            if (RefThermalLoadTimeSeriesValues != null)
            {
                this.refThermalLoadTimeSeriesValues = new EdmUnknown(RefThermalLoadTimeSeriesValues.Value);
            }
        }
    #endregion //LoadValues
    }
}
