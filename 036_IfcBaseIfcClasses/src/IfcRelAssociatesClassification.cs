 
/*
 * Stores the relating classification untyped in Attributes, so readers must check its runtime
 * type.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesClassification : IfcRelAssociates
	{
		public object RelatingClassification
		{
			get { return Attributes["RelatingClassification"]; }
			set { this.SetAttribute<object>("RelatingClassification", value); }
		}

	}
}
