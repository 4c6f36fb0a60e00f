/*
 * Abstract style base holding one Name, stored as a string in Attributes.
 */
namespace Ifc.Base.IfcClasses
{
	using static IfcConstants;
	
	public abstract class IfcPresentationStyle : Instance
	{
		public IfcLabel Name {
			get {
				return (IfcLabel)((string)Attributes["Name"]);
			}
			set
			{
				SetAttribute("Name", (string)value);
			}
		}
	}
}
