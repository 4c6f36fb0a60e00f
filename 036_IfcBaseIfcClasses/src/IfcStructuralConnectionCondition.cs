/*
 * Gives structural connection conditions a name stored in Attributes as a string.
 */
namespace Ifc.Base.IfcClasses {
	public abstract class IfcStructuralConnectionCondition : Instance {

		public IfcLabel Name {
			get { return (IfcLabel)(string)Attributes["Name"]; }
			set { SetAttribute("Name", (string)value); }
		}
	} 
} 
