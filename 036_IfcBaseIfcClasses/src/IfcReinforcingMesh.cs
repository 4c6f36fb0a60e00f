 
/*
 * Exposes a reinforcing mesh's size, bar diameters, bar cross-section areas and bar spacings as
 * typed properties over the inherited Attributes store. Each getter reads one named entry, unboxes
 * it as double? and converts it to the measure type. Each setter hands the value to
 * SetAttribute<double?> under the same key, so reads and writes of a property always use the same
 * string.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcReinforcingMesh : IfcReinforcingElement
	{
		public IfcPositiveLengthMeasure MeshLength
		{
			// The unboxing cast accepts only a boxed double or null. A value stored under this key
			// as any other boxed type, such as an int, throws InvalidCastException before the
			// conversion to the measure runs.
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["MeshLength"]; }
			set { this.SetAttribute<double?>("MeshLength", value); }
		}

		public IfcPositiveLengthMeasure MeshWidth
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["MeshWidth"]; }
			set { this.SetAttribute<double?>("MeshWidth", value); }
		}

		public IfcPositiveLengthMeasure LongitudinalBarNominalDiameter
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["LongitudinalBarNominalDiameter"]; }
			set { this.SetAttribute<double?>("LongitudinalBarNominalDiameter", value); }
		}

		public IfcPositiveLengthMeasure TransverseBarNominalDiameter
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["TransverseBarNominalDiameter"]; }
			set { this.SetAttribute<double?>("TransverseBarNominalDiameter", value); }
		}

		public IfcAreaMeasure LongitudinalBarCrossSectionArea
		{
			get { return (IfcAreaMeasure)(double?)Attributes["LongitudinalBarCrossSectionArea"]; }
			set { this.SetAttribute<double?>("LongitudinalBarCrossSectionArea", value); }
		}

		public IfcAreaMeasure TransverseBarCrossSectionArea
		{
			get { return (IfcAreaMeasure)(double?)Attributes["TransverseBarCrossSectionArea"]; }
			set { this.SetAttribute<double?>("TransverseBarCrossSectionArea", value); }
		}

		public IfcPositiveLengthMeasure LongitudinalBarSpacing
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["LongitudinalBarSpacing"]; }
			set { this.SetAttribute<double?>("LongitudinalBarSpacing", value); }
		}

		public IfcPositiveLengthMeasure TransverseBarSpacing
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["TransverseBarSpacing"]; }
			set { this.SetAttribute<double?>("TransverseBarSpacing", value); }
		}

	}
}
