using System.Data;

namespace Ifc.Base.IfcClasses {

/// <desciption>
/// Mono-color shading information style for a surface representation.
/// HISTORY New entity in IFC2x2
/// </desciption>
public class IfcSurfaceStyleShading : Instance, IfcSurfaceStyleElementSelect {
	/// <summary>
	/// The surface colour is kept as a loaded object rather than as an id.
	/// </summary>
	private IfcColourRgb refSurfaceColour;
	/// <desciption>
	/// Color of the surface
	/// </desciption>
	public IfcColourRgb SurfaceColour {
		get {
			if (refSurfaceColour == null) return null;
			return ObjectStore.Get<IfcColourRgb>(refSurfaceColour);
		}
        // The subclass IfcSurfaceStyleRendering inherits this property and the load logic below.
        set { ObjectStore.SetInstanceAttribute<IfcColourRgb>(this, "SurfaceColour", value); refSurfaceColour = value; }
	}
	protected override void LoadValues(DataRow row) {
		// Reads only the SurfaceColour column. A null column leaves the colour null.
		long? val0 = row.Field<long?>("SurfaceColour");
		if (val0.HasValue) {
			refSurfaceColour = ObjectStore.Get<IfcColourRgb>((long) (int) val0.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
