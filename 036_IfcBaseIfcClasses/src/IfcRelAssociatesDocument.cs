 
/*
 * Keeps the relating document untyped in Attributes, and no conversion is applied when it is read.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesDocument : IfcRelAssociates
	{
		public object RelatingDocument
		{
			get { return Attributes["RelatingDocument"]; }
			set { this.SetAttribute<object>("RelatingDocument", value); }
		}
	}
}
