/*
 * Exposes five hygroscopic material values. Each is stored in the Attributes table under its own
 * name as a nullable double, converted to its measure type on read and back to double? on write.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcHygroscopicMaterialProperties : IfcMaterialProperties
    {

        public IfcPositiveRatioMeasure UpperVaporResistanceFactor
        {
            get
            {
                // The (double?) cast unboxes, so a stored value that isn't a boxed double or null,
                // such as a boxed int or float, throws InvalidCastException before any measure
                // conversion runs.
                return (IfcPositiveRatioMeasure)(double?)Attributes["UpperVaporResistanceFactor"];
            }
            set
            {
                this.SetAttribute<double?>("UpperVaporResistanceFactor", value);
            }
        }

        public IfcPositiveRatioMeasure LowerVaporResistanceFactor
        {
            get
            {
                return (IfcPositiveRatioMeasure)(double?)Attributes["LowerVaporResistanceFactor"];
            }
            set
            {
                this.SetAttribute<double?>("LowerVaporResistanceFactor", value);
            }
        }

        public IfcIsothermalMoistureCapacityMeasure IsothermalMoistureCapacity
        {
            get
            {
                // This follows the same pattern as the resistance factors; only the target measure
                // type differs.
                return (IfcIsothermalMoistureCapacityMeasure)(double?)Attributes["IsothermalMoistureCapacity"];
            }
            set
            {
                this.SetAttribute<double?>("IsothermalMoistureCapacity", value);
            }
        }

        public IfcVaporPermeabilityMeasure VaporPermeability
        {
            get
            {
                return (IfcVaporPermeabilityMeasure)(double?)Attributes["VaporPermeability"];
            }
            set
            {
                this.SetAttribute<double?>("VaporPermeability", value);
            }
        }

        public IfcMoistureDiffusivityMeasure MoistureDiffusivity
        {
            get
            {
                return (IfcMoistureDiffusivityMeasure)(double?)Attributes["MoistureDiffusivity"];
            }
            set
            {
                this.SetAttribute<double?>("MoistureDiffusivity", value);
            }
        }

    }


}
