/*
 * Holds fluid-flow property values, each as either a single scalar or a time series, plus a source
 * enum, a label and a material. Scalars and the enum live in the inherited Attributes map. Each
 * time series keeps only an id wrapped in Unknown and is resolved through ObjectStore when read.
 * The material reference is instead fetched from the store as an object during load. LoadValues
 * runs the base loader first, then fills each reference from its own column and skips any that are
 * null.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcMixtureRule = IfcReal;
	
	// ENTITY IfcFluidFlowProperties
	public class IfcFluidFlowProperties : IfcPropertySetDefinition
	{
		public IfcPropertySourceEnum PropertySource
		{
			get	
			{
				// A value can arrive either as a name string, as from an import, or as the enum
				// itself, as from the setter; both forms are accepted.
				object value = Attributes["PropertySource"];
				// Enum.IsDefined on a string is an exact, case-sensitive name match, so a string
				// such as "design" falls through to the DESIGN fallback.
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcPropertySourceEnum), (string)value))
					return (IfcPropertySourceEnum)Enum.Parse(typeof(IfcPropertySourceEnum), (string)value);
				// Reached when the value is not a defined name: a null, an empty string, or an
				// enum value stored by the setter.
				if(value is IfcPropertySourceEnum)
					return (IfcPropertySourceEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcPropertySourceEnum.DESIGN;
			}
			set	
			{
				SetAttribute("PropertySource",value);
			}
		}
		public IfcLabel UserDefinedPropertySource
		{
			get	
			{
				// Passes through string in both directions; a null attribute gives the label made
				// from a null string.
				return (IfcLabel)(string)Attributes["UserDefinedPropertySource"];
			}
			set	
			{
				SetAttribute<string>("UserDefinedPropertySource",(string)value);
			}
		}

		public IfcThermodynamicTemperatureMeasure TemperatureSingleValue
		{
			get	
			{
				// A scalar with no matching column handling; it exists only in Attributes under
				// this key.
				return (IfcThermodynamicTemperatureMeasure)(System.Nullable<double>)Attributes["TemperatureSingleValue"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("TemperatureSingleValue",(System.Nullable<double>)value);
			}
		}
		/// <summary>
		/// Holds the series id, not the series; null means none was set or loaded.
		/// </summary>
		private Unknown refFlowConditionTimeSeries;

		public IfcTimeSeries FlowConditionTimeSeries
		{
			get	
			{
				if(refFlowConditionTimeSeries == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcTimeSeries>(refFlowConditionTimeSeries);
				}
			}
			set
			{
				// The id returned by the store is cast to int before wrapping, so the field tracks
				// the stored record.
				long id = ObjectStore.SetInstanceAttribute<IfcTimeSeries>(this,"FlowConditionTimeSeries",value);
				refFlowConditionTimeSeries = new Unknown((int)id);
			}
		}
		private Unknown refVelocityTimeSeries;

		public IfcTimeSeries VelocityTimeSeries
		{
			get	
			{
				if(refVelocityTimeSeries == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcTimeSeries>(refVelocityTimeSeries);
				}
			}
			set
			{
				long id = ObjectStore.SetInstanceAttribute<IfcTimeSeries>(this,"VelocityTimeSeries",value);
				refVelocityTimeSeries = new Unknown((int)id);
			}
		}
		private Unknown refFlowrateTimeSeries;

		public IfcTimeSeries FlowrateTimeSeries
		{
			get	
			{
				if(refFlowrateTimeSeries == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcTimeSeries>(refFlowrateTimeSeries);
				}
			}
			set
			{
				long id = ObjectStore.SetInstanceAttribute<IfcTimeSeries>(this,"FlowrateTimeSeries",value);
				refFlowrateTimeSeries = new Unknown((int)id);
			}
		}
		/// <summary>
		/// Unlike the time-series fields, this holds the material object itself, fetched from
		/// ObjectStore.
		/// </summary>
		private IfcMaterial refFluid;

		public IfcMaterial Fluid
		{
			get	
			{
				if(refFluid == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcMaterial>(refFluid);
				}
			}
			set
			{
				// The store is updated first; the field changes only if that call returns.
				ObjectStore.SetInstanceAttribute<IfcMaterial>(this,"Fluid",value);
				refFluid = value;	
			}
		}
		private Unknown refPressureTimeSeries;

		public IfcTimeSeries PressureTimeSeries
		{
			get	
			{
				if(refPressureTimeSeries == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcTimeSeries>(refPressureTimeSeries);
				}
			}
			set
			{
				long id = ObjectStore.SetInstanceAttribute<IfcTimeSeries>(this,"PressureTimeSeries",value);
				refPressureTimeSeries = new Unknown((int)id);
			}
		}

		public IfcThermodynamicTemperatureMeasure WetBulbTemperatureSingleValue
		{
			get	
			{
				return (IfcThermodynamicTemperatureMeasure)(System.Nullable<double>)Attributes["WetBulbTemperatureSingleValue"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("WetBulbTemperatureSingleValue",(System.Nullable<double>)value);
			}
		}
		private Unknown refWetBulbTemperatureTimeSeries;

		public IfcTimeSeries WetBulbTemperatureTimeSeries
		{
			get	
			{
				if(refWetBulbTemperatureTimeSeries == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcTimeSeries>(refWetBulbTemperatureTimeSeries);
				}
			}
			set
			{
				long id = ObjectStore.SetInstanceAttribute<IfcTimeSeries>(this,"WetBulbTemperatureTimeSeries",value);
				refWetBulbTemperatureTimeSeries = new Unknown((int)id);
			}
		}
		private Unknown refTemperatureTimeSeries;

		public IfcTimeSeries TemperatureTimeSeries
		{
			get	
			{
				if(refTemperatureTimeSeries == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcTimeSeries>(refTemperatureTimeSeries);
				}
			}
			set
			{
				long id = ObjectStore.SetInstanceAttribute<IfcTimeSeries>(this,"TemperatureTimeSeries",value);
				refTemperatureTimeSeries = new Unknown((int)id);
			}
		}

		public IfcPositiveRatioMeasure FlowConditionSingleValue
		{
			get	
			{
				return (IfcPositiveRatioMeasure)(System.Nullable<double>)Attributes["FlowConditionSingleValue"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("FlowConditionSingleValue",(System.Nullable<double>)value);
			}
		}

		public IfcLinearVelocityMeasure VelocitySingleValue
		{
			get	
			{
				return (IfcLinearVelocityMeasure)(System.Nullable<double>)Attributes["VelocitySingleValue"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("VelocitySingleValue",(System.Nullable<double>)value);
			}
		}

		public IfcPressureMeasure PressureSingleValue
		{
			get	
			{
				return (IfcPressureMeasure)(System.Nullable<double>)Attributes["PressureSingleValue"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("PressureSingleValue",(System.Nullable<double>)value);
			}
		}

		/// <summary>
		/// Scalars and PropertySource are not loaded here; they come from Attributes.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			long? rowValue_FlowConditionTimeSeries = row.Field<long?>("FlowConditionTimeSeries");
			if(rowValue_FlowConditionTimeSeries != null)
				refFlowConditionTimeSeries = new Unknown((int)rowValue_FlowConditionTimeSeries);

			long? rowValue_VelocityTimeSeries = row.Field<long?>("VelocityTimeSeries");
			if(rowValue_VelocityTimeSeries != null)
				refVelocityTimeSeries = new Unknown((int)rowValue_VelocityTimeSeries);

			long? rowValue_FlowrateTimeSeries = row.Field<long?>("FlowrateTimeSeries");
			if(rowValue_FlowrateTimeSeries != null)
				refFlowrateTimeSeries = new Unknown((int)rowValue_FlowrateTimeSeries);

			long? rowValue_Fluid = row.Field<long?>("Fluid");
			if(rowValue_Fluid != null)
				refFluid = ObjectStore.Get<IfcMaterial>((long)(int)rowValue_Fluid);

			long? rowValue_PressureTimeSeries = row.Field<long?>("PressureTimeSeries");
			if(rowValue_PressureTimeSeries != null)
				refPressureTimeSeries = new Unknown((int)rowValue_PressureTimeSeries);

			long? rowValue_WetBulbTemperatureTimeSeries = row.Field<long?>("WetBulbTemperatureTimeSeries");
			if(rowValue_WetBulbTemperatureTimeSeries != null)
				refWetBulbTemperatureTimeSeries = new Unknown((int)rowValue_WetBulbTemperatureTimeSeries);

			long? rowValue_TemperatureTimeSeries = row.Field<long?>("TemperatureTimeSeries");
			if(rowValue_TemperatureTimeSeries != null)
				refTemperatureTimeSeries = new Unknown((int)rowValue_TemperatureTimeSeries);
		}
	}
}
