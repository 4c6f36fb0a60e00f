/*
 * Holds foreground and background colour as untyped attributes and can stand wherever the
 * character style select interface is expected.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcTextStyleForDefinedFont : Instance, IfcCharacterStyleSelect
	{

		//attributes
		public object Colour
		{
			get { return Attributes["Colour"]; }
			set {  this.SetAttribute("Colour", value); }
		}

		public object BackgroundColour
		{
			get { return Attributes["BackgroundColour"]; }
			set {  this.SetAttribute("BackgroundColour", value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
