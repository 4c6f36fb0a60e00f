/*
 * Holds three untyped style attributes in the inherited Attributes store. It also implements the
 * presentation style select interface, so it can stand wherever that select type is expected.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcTextStyle : IfcPresentationStyle, IfcPresentationStyleSelect
	{

		//attributes
		public object TextCharacterAppearance
		{
			get { return Attributes["TextCharacterAppearance"]; }
			set {  this.SetAttribute("TextCharacterAppearance", value); }
		}

		public object TextStyle
		{
			get { return Attributes["TextStyle"]; }
			set {  this.SetAttribute("TextStyle", value); }
		}

		public object TextFontStyle
		{
			get { return Attributes["TextFontStyle"]; }
			set {  this.SetAttribute("TextFontStyle", value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
