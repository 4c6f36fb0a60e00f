/*
 * Stores a literal string, an untyped placement and a text path in the inherited Attributes store.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public class IfcTextLiteral : IfcGeometricRepresentationItem
	{

		//attributes
		public IfcPresentableText Literal
		{
			get { return (IfcPresentableText)(string)Attributes["Literal"]; }
			set {  this.SetAttribute("Literal", (string)value); }
		}

		public object Placement
		{
			get { return Attributes["Placement"]; }
			set {  this.SetAttribute("Placement", value); }
		}

		public IfcTextPath Path
		{
			get 
			{
				// The getter accepts an exact, case-sensitive enum name string or a boxed
				// IfcTextPath. Null, empty, differently-cased or other values all yield LEFT.
				object test = Attributes["Path"];
				if (test is string && !string.IsNullOrEmpty((string)test) && Enum.IsDefined(typeof(IfcTextPath),test))
					return (IfcTextPath)Enum.Parse(typeof(IfcTextPath), (string)test);
				if (test is IfcTextPath)
					return (IfcTextPath)test;
				return IfcTextPath.LEFT; 			
			}
			set {  this.SetAttribute("Path", value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
