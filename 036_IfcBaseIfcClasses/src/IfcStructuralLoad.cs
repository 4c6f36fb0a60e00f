/*
 * Abstract base for structural loads, holding only a name in Attributes.
 */
namespace Ifc.Base.IfcClasses {
	public abstract class IfcStructuralLoad : Instance {

		public IfcLabel Name {
			get { return (IfcLabel)(string)Attributes["Name"]; }
			set { SetAttribute("Name", (string)value); }
		}
	} 
} 
