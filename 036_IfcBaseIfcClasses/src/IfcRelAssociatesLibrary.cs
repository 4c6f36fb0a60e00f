 
/*
 * Keeps the relating library as a raw object in Attributes.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesLibrary : IfcRelAssociates
	{
		public object RelatingLibrary
		{
			get { return Attributes["RelatingLibrary"]; }
			set { this.SetAttribute<object>("RelatingLibrary", value); }
		}
	}
}
