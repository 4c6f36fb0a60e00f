/*
 * Stores four thermal measures as nullable doubles in the inherited Attributes store, with no
 * fields or load logic of its own.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcThermalMaterialProperties : IfcMaterialProperties
	{

		//attributes
		public IfcSpecificHeatCapacityMeasure SpecificHeatCapacity
		{
			// Each getter unboxes to double?, so the stored object must be a boxed double or null.
			// Any other numeric type throws InvalidCastException before the measure conversion
			// runs.
			get { return (IfcSpecificHeatCapacityMeasure)(double?)Attributes["SpecificHeatCapacity"]; }
			set {  this.SetAttribute("SpecificHeatCapacity", (double?)value); }
		}

		public IfcThermodynamicTemperatureMeasure BoilingPoint
		{
			get { return (IfcThermodynamicTemperatureMeasure)(double?)Attributes["BoilingPoint"]; }
			set {  this.SetAttribute("BoilingPoint", (double?)value); }
		}

		public IfcThermodynamicTemperatureMeasure FreezingPoint
		{
			get { return (IfcThermodynamicTemperatureMeasure)(double?)Attributes["FreezingPoint"]; }
			set {  this.SetAttribute("FreezingPoint", (double?)value); }
		}

		public IfcThermalConductivityMeasure ThermalConductivity
		{
			get { return (IfcThermalConductivityMeasure)(double?)Attributes["ThermalConductivity"]; }
			set {  this.SetAttribute("ThermalConductivity", (double?)value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
