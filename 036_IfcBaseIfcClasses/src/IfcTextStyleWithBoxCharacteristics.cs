/*
 * Stores box height and width and two plane angles as nullable double measures, plus a size-select
 * character spacing, all in the inherited Attributes store.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcTextStyleWithBoxCharacteristics : Instance, IfcTextStyleSelect
	{

		//attributes
		public IfcPositiveLengthMeasure BoxHeight
		{
			// The stored object must be a boxed double or null. For example, a boxed int 10 makes
			// the unboxing cast throw rather than convert to 10.0.
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["BoxHeight"]; }
			set {  this.SetAttribute("BoxHeight", (double?)value); }
		}

		public IfcPositiveLengthMeasure BoxWidth
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["BoxWidth"]; }
			set {  this.SetAttribute("BoxWidth", (double?)value); }
		}

		public IfcPlaneAngleMeasure BoxSlantAngle
		{
			get { return (IfcPlaneAngleMeasure)(double?)Attributes["BoxSlantAngle"]; }
			set {  this.SetAttribute("BoxSlantAngle", (double?)value); }
		}

		public IfcPlaneAngleMeasure BoxRotateAngle
		{
			get { return (IfcPlaneAngleMeasure)(double?)Attributes["BoxRotateAngle"]; }
			set {  this.SetAttribute("BoxRotateAngle", (double?)value); }
		}

		public IfcSizeSelect CharacterSpacing
		{
			get { return (IfcSizeSelect)Attributes["CharacterSpacing"]; }
			set {  this.SetAttribute("CharacterSpacing", value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
