/*
 * Keeps a stair flight's riser and tread counts and sizes in the inherited Attributes store.
 * Counts must be stored as boxed ints or null and sizes as boxed doubles or null, or unboxing
 * throws.
 */
namespace Ifc.Base.IfcClasses {
	public class IfcStairFlight : IfcBuildingElement {

		public int? NumberOfRiser {
			get { return (int?)Attributes["NumberOfRiser"]; }
			set { SetAttribute("NumberOfRiser", value); }
		}

		public int? NumberOfTreads {
			get { return (int?)Attributes["NumberOfTreads"]; }
			set { SetAttribute("NumberOfTreads", value); }
		}

		public IfcPositiveLengthMeasure RiserHeight {
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["RiserHeight"]; }
			set { SetAttribute("RiserHeight", (double?)value); }
		}

		public IfcPositiveLengthMeasure TreadLength {
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["TreadLength"]; }
			set { SetAttribute("TreadLength", (double?)value); }
		}
	}
} 
