namespace Ifc.Base.IfcClasses {
/// <summary>
/// Plain numeric refraction attributes held directly in the attribute map, with no object
/// references.
/// </summary>
public class IfcSurfaceStyleRefraction : Instance, IfcSurfaceStyleElementSelect {
	/// <desciption>
	/// Index of refraction, ration between speed in vacuum and in medium being modellede
	/// </desciption>
	public IfcReal RefractionIndex {
		get {
			// A missing attribute is unboxed as a null double? before the IfcReal conversion.
			return (IfcReal) (double?) Attributes["RefractionIndex"];
		}
		set { this.SetAttribute("RefractionIndex", (double?) value); }
	}
	/// <desciption>
	/// Dispersion factor, Abbe number, Vd.
	/// </desciption>
	public IfcReal DispersionFactor {
		get {
			return (IfcReal) (double?) Attributes["DispersionFactor"];
		}
		set { this.SetAttribute("DispersionFactor", (double?) value); }
	}
}

} // namespace Ifc.Base.IfcClasses
