/*
 * Gives a sphere primitive a radius, stored in Attributes as a nullable double.
 */
namespace Ifc.Base.IfcClasses {
	public class IfcSphere : IfcCsgPrimitive3D {

		public IfcPositiveLengthMeasure Radius {
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["Radius"]; }
			set { SetAttribute("Radius", (double?)value); }
		}
	}
} 
