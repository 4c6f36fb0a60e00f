 
/*
 * Keeps the relating material as an untyped Attributes entry, returned without conversion.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesMaterial : IfcRelAssociates
	{
		public object RelatingMaterial
		{
			get { return Attributes["RelatingMaterial"]; }
			set { this.SetAttribute<object>("RelatingMaterial", value); }
		}
	}
}
