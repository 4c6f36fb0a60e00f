/*
 * Combustion-product properties of a material: four nullable numeric measures stored in Attributes
 * as double? and converted to their measure types on read.
 */
namespace Ifc.Base.IfcClasses
{
	using static IfcConstants;
	
	public class IfcProductsOfCombustionProperties : IfcMaterialProperties
	{
		public IfcSpecificHeatCapacityMeasure SpecificHeatCapacity {
			get {
				// Unboxes to double? first, so a null entry gives a null double? before
				// conversion. A boxed value of any other type, even an int or float, throws
				// InvalidCastException.
				return (IfcSpecificHeatCapacityMeasure)((double?)(Attributes["SpecificHeatCapacity"]));
			}
			set
			{
				SetAttribute("SpecificHeatCapacity", (double?)value);
			}
		}
		
		public IfcPositiveRatioMeasure N20Content {
			get {
				return (IfcPositiveRatioMeasure)((double?)(Attributes["N20Content"]));
			}
			set
			{
				SetAttribute("N20Content", (double?)value);
			}
		}
		
		public IfcPositiveRatioMeasure COContent {
			get {
				return (IfcPositiveRatioMeasure)((double?)(Attributes["COContent"]));
			}
			set
			{
				SetAttribute("COContent", (double?)value);
			}
		}
		
		public IfcPositiveRatioMeasure CO2Content {
			get {
				return (IfcPositiveRatioMeasure)((double?)(Attributes["CO2Content"]));
			}
			set
			{
				SetAttribute("CO2Content", (double?)value);
			}
		}
	}
}
