namespace Ifc.Base.IfcClasses {
/// <desciption>
/// Surface rendering style based on the popular shading and surface highlight techniques used in
/// graphic visualization. Please note that transparency is included here, not in
/// IfcSurfaceStyleShading. The reason for this is that the support for transmission colour in the
/// lighting model is very weak due to the inter-object nature of transparency. Please note that the
/// calculation of transparency ignores wavelength and polarization completely, so do not expect
/// meaningful simulation results, when using transparency.
/// </desciption>
public class IfcSurfaceStyleRendering : IfcSurfaceStyleShading {
	/// <desciption>
	/// Transparency for this rendering style. 
	/// A value of 0 means opaque while a value of 1 would indicate an entirely transparent surface. Intermediate values thus give a partial transparency. Please check IfcSurfaceStyleLighting for limitations on transparency in analysis applications.
	/// </desciption>
	public IfcNormalisedRatioMeasure Transparency {
		// Per the documentation, 0 means opaque and 1 means fully transparent. The value is passed
		// through as stored, so any range rule is not applied here.
		get {
			return (IfcNormalisedRatioMeasure) (double?) Attributes["Transparency"];
		}
		set { this.SetAttribute("Transparency", (double?) value); }
	}
	/// <desciption>
	/// Specular highlight component, set to IfcIntegerCountRateMeasure as a sizing parameter or to
	/// IfcNormalisedRatioMeasure as a highlight intensity.
	/// </desciption>
	public IfcSpecularHighlightSelect SpecularHighlight {
		get {
			// A select value is stored as its object, so this cast requires that the stored item
			// already be an IfcSpecularHighlightSelect or null.
			return (IfcSpecularHighlightSelect) Attributes["SpecularHighlight"];
		}
		set { this.SetAttribute("SpecularHighlight", value); }
	}
	/// <desciption>
	/// Specular reflectance algorithm to be used.
	/// </desciption>
	public IfcReflectanceMethodEnum ReflectanceMethod {
		get {
			object item = Attributes["ReflectanceMethod"];
			// An exact, case-sensitive member name is parsed to the enum. Other strings fall
			// through to the default.
			if (item is string && !string.IsNullOrEmpty((string) item) && System.Enum.IsDefined(typeof(IfcReflectanceMethodEnum), item)) return (IfcReflectanceMethodEnum) System.Enum.Parse(typeof(IfcReflectanceMethodEnum), (string) item);
			// Values written through the setter are stored as the enum itself and match this
			// branch.
			if (item is IfcReflectanceMethodEnum) return (IfcReflectanceMethodEnum) item;
			// Absent or unrecognised values read as BLINN, so an unset method cannot be told apart
			// from an explicit BLINN.
			return IfcReflectanceMethodEnum.BLINN;
		}
		set { this.SetAttribute("ReflectanceMethod", value); }
	}
}

} // namespace Ifc.Base.IfcClasses
