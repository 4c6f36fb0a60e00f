/*
 * Bounded property value whose upper bound, lower bound and unit are stored and returned as
 * untyped objects in Attributes, with no cast on read or write.
 */
namespace Ifc.Base.IfcClasses
{
	using static IfcConstants;
	
	public class IfcPropertyBoundedValue : IfcSimpleProperty
	{
		public object UpperBoundValue {
			get {
				return Attributes["UpperBoundValue"];
			}
			set
			{
				SetAttribute("UpperBoundValue", value);
			}
		}
		
		public object LowerBoundValue {
			get {
				return Attributes["LowerBoundValue"];
			}
			set
			{
				SetAttribute("LowerBoundValue", value);
			}
		}
		
		public object Unit {
			get {
				return Attributes["Unit"];
			}
			set
			{
				SetAttribute("Unit", value);
			}
		}
	}
}
