/*
 * Exposes four fuel measures stored as doubles in the inherited Attributes map. Each getter casts
 * through double? to its measure type, and each setter casts back and stores under the same key.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFuelProperties
	public class IfcFuelProperties : IfcMaterialProperties
	{
		/// <summary>
		/// Getter and setter share the key "CombustionTemperature"; renaming one alone would break
		/// reading back a written value.
		/// </summary>
		public IfcThermodynamicTemperatureMeasure CombustionTemperature
		{
			get	
			{
				return (IfcThermodynamicTemperatureMeasure)(System.Nullable<double>)Attributes["CombustionTemperature"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("CombustionTemperature",(System.Nullable<double>)value);
			}
		}
		public IfcPositiveRatioMeasure CarbonContent
		{
			get	
			{
				return (IfcPositiveRatioMeasure)(System.Nullable<double>)Attributes["CarbonContent"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("CarbonContent",(System.Nullable<double>)value);
			}
		}
		public IfcHeatingValueMeasure LowerHeatingValue
		{
			get	
			{
				return (IfcHeatingValueMeasure)(System.Nullable<double>)Attributes["LowerHeatingValue"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("LowerHeatingValue",(System.Nullable<double>)value);
			}
		}

		/// <summary>
		/// Neither the higher nor the lower heating value is checked against the other here; each
		/// is stored independently.
		/// </summary>
		public IfcHeatingValueMeasure HigherHeatingValue
		{
			get	
			{
				return (IfcHeatingValueMeasure)(System.Nullable<double>)Attributes["HigherHeatingValue"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("HigherHeatingValue",(System.Nullable<double>)value);
			}
		}
	}
}
