namespace Ifc.Base.IfcClasses {
/// <desciption>
/// Symbol style defines the font or other vector graphic representation of a symbol, either filling or
/// outline. The definition is given by the target graphic presentation device.
/// HISTORY New entity in Release 2.0.
/// </desciption>
public class IfcSymbolStyle : IfcPresentationStyle, IfcPresentationStyleSelect {
	/// <desciption>
	/// Style of a symbolic representation, such as symbolic filling or symbolic outline.
	/// </desciption>
	public object StyleOfSymbol {
		// Stored and returned untyped. The caller must know which symbol style variant the value
		// holds.
		get {
			return Attributes["StyleOfSymbol"];
		}
		set { this.SetAttribute("StyleOfSymbol", value); }
	}
}

} // namespace Ifc.Base.IfcClasses
