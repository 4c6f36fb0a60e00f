/*
 * Exposes one space's thermal load property set as typed properties over the inherited Attributes
 * store. Plain values and enumerations are read from and written to Attributes by name. Each
 * enumeration getter accepts either a stored name string or a stored enum value, and falls back to
 * a fixed member otherwise. The time series reference is kept apart in a private field, filled
 * either by LoadValues from a data row column or by the setter from ObjectStore's result, and
 * resolved through ObjectStore on each read.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses {
	public class IfcSpaceThermalLoadProperties : IfcPropertySetDefinition {
		/// <summary>
		/// Holds the store identifier of the time series. It stays null until LoadValues finds a
		/// non-null column or the setter runs, and while it is null the getter returns null.
		/// </summary>
		private Unknown refThermalLoadTimeSeriesValues;

		public IfcPositiveRatioMeasure ApplicableValueRatio {
			// The stored value must be a boxed double or null, because unboxing any other numeric
			// type, such as a boxed int, throws InvalidCastException.
			get { return (IfcPositiveRatioMeasure)(double?)Attributes["ApplicableValueRatio"]; }
			set { SetAttribute("ApplicableValueRatio", (double?)value); }
		}

		public IfcThermalLoadSourceEnum ThermalLoadSource {
			get {
				object tempValue = Attributes["ThermalLoadSource"];
				// A string counts only when it is non-empty and exactly matches a member name,
				// since Enum.IsDefined is case-sensitive. A name that differs only in case falls
				// through to the default below.
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcThermalLoadSourceEnum), tempValue)) {
					return (IfcThermalLoadSourceEnum)Enum.Parse(typeof(IfcThermalLoadSourceEnum), (string)tempValue);
				} else if (tempValue is IfcThermalLoadSourceEnum) {
					return (IfcThermalLoadSourceEnum)tempValue;
				} else {
					// Null, an empty or unknown string, or a value of any other type all yield
					// PEOPLE, so an unset attribute reads the same as an explicit PEOPLE.
					return IfcThermalLoadSourceEnum.PEOPLE;
				}
			}
			set { SetAttribute("ThermalLoadSource", value); }
		}

		public IfcPropertySourceEnum PropertySource {
			get {
				object tempValue = Attributes["PropertySource"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcPropertySourceEnum), tempValue)) {
					return (IfcPropertySourceEnum)Enum.Parse(typeof(IfcPropertySourceEnum), (string)tempValue);
				} else if (tempValue is IfcPropertySourceEnum) {
					return (IfcPropertySourceEnum)tempValue;
				} else {
					return IfcPropertySourceEnum.DESIGN;
				}
			}
			set { SetAttribute("PropertySource", value); }
		}

		public IfcText SourceDescription {
			get { return (IfcText)(string)Attributes["SourceDescription"]; }
			set { SetAttribute("SourceDescription", (string)value); }
		}

		public IfcPowerMeasure MaximumValue {
			get { return (IfcPowerMeasure)(double?)Attributes["MaximumValue"]; }
			set { SetAttribute("MaximumValue", (double?)value); }
		}

		public IfcPowerMeasure MinimumValue {
			get { return (IfcPowerMeasure)(double?)Attributes["MinimumValue"]; }
			set { SetAttribute("MinimumValue", (double?)value); }
		}

		public IfcLabel UserDefinedThermalLoadSource {
			get { return (IfcLabel)(string)Attributes["UserDefinedThermalLoadSource"]; }
			set { SetAttribute("UserDefinedThermalLoadSource", (string)value); }
		}

		public IfcLabel UserDefinedPropertySource {
			get { return (IfcLabel)(string)Attributes["UserDefinedPropertySource"]; }
			set { SetAttribute("UserDefinedPropertySource", (string)value); }
		}

		public IfcThermalLoadTypeEnum ThermalLoadType {
			get {
				object tempValue = Attributes["ThermalLoadType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcThermalLoadTypeEnum), tempValue)) {
					return (IfcThermalLoadTypeEnum)Enum.Parse(typeof(IfcThermalLoadTypeEnum), (string)tempValue);
				} else if (tempValue is IfcThermalLoadTypeEnum) {
					return (IfcThermalLoadTypeEnum)tempValue;
				} else {
					return IfcThermalLoadTypeEnum.SENSIBLE;
				}
			}
			set { SetAttribute("ThermalLoadType", value); }
		}

		public IfcTimeSeries ThermalLoadTimeSeriesValues {
			get {
				if (refThermalLoadTimeSeriesValues == null) {
					return null;
				}
				return ObjectStore.Get<IfcTimeSeries>(refThermalLoadTimeSeriesValues);
			}
			set {
				// The value is written through ObjectStore first, and only the returned
				// identifier, narrowed to int, is kept, so later reads resolve the object from the
				// store again.
				long result = ObjectStore.SetInstanceAttribute(this, "ThermalLoadTimeSeriesValues", value);
				refThermalLoadTimeSeriesValues = new Unknown((int)result);
			}
		}
		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			// base.LoadValues runs first so inherited attributes are loaded. A null column leaves
			// the field untouched, so a reference assigned earlier is kept.
			long? tempValue = row.Field<long?>("ThermalLoadTimeSeriesValues");
			if (tempValue.HasValue) {
				refThermalLoadTimeSeriesValues = new Unknown((int)tempValue);
			}
		}
	}
} 
