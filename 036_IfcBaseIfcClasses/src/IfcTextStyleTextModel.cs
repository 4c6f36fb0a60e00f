/*
 * Maps indentation, alignment, decoration, letter and word spacing, transformation and line height
 * onto the Attributes store. It keeps no fields and has no load logic.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcTextStyleTextModel : Instance, IfcTextStyleSelect
	{

		//attributes
		public IfcSizeSelect TextIndent
		{
			// Size-select attributes are cast directly from the stored object, so they must hold
			// an IfcSizeSelect or null, or the cast throws. The alignment, decoration and
			// transformation attributes instead go through a string cast and then a conversion.
			get { return (IfcSizeSelect)Attributes["TextIndent"]; }
			set {  this.SetAttribute("TextIndent", value); }
		}

		public IfcTextAlignment TextAlign
		{
			get { return (IfcTextAlignment)(string)Attributes["TextAlign"]; }
			set {  this.SetAttribute("TextAlign", (string)value); }
		}

		public IfcTextDecoration TextDecoration
		{
			get { return (IfcTextDecoration)(string)Attributes["TextDecoration"]; }
			set {  this.SetAttribute("TextDecoration", (string)value); }
		}

		public IfcSizeSelect LetterSpacing
		{
			get { return (IfcSizeSelect)Attributes["LetterSpacing"]; }
			set {  this.SetAttribute("LetterSpacing", value); }
		}

		public IfcSizeSelect WordSpacing
		{
			get { return (IfcSizeSelect)Attributes["WordSpacing"]; }
			set {  this.SetAttribute("WordSpacing", value); }
		}

		public IfcTextTransformation TextTransform
		{
			get { return (IfcTextTransformation)(string)Attributes["TextTransform"]; }
			set {  this.SetAttribute("TextTransform", (string)value); }
		}

		public IfcSizeSelect LineHeight
		{
			get { return (IfcSizeSelect)Attributes["LineHeight"]; }
			set {  this.SetAttribute("LineHeight", value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
