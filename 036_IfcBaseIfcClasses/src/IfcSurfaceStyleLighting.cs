using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// Four optional lighting colours. Each one is loaded eagerly as an object and cached.
/// </summary>
public class IfcSurfaceStyleLighting : Instance, IfcSurfaceStyleElementSelect {
	private IfcColourRgb refDiffuseTransmissionColour;
	private IfcColourRgb refDiffuseReflectionColour;
	private IfcColourRgb refTransmissionColour;
	private IfcColourRgb refReflectanceColour;
	/// <desciption>
	/// Diffuse color of the transmitted light, this color is modified by the surface color
	/// </desciption>
	public IfcColourRgb DiffuseTransmissionColour {
		get {
			// Each getter returns null until either LoadValues or the setter has supplied the
			// colour.
			if (refDiffuseTransmissionColour == null) return null;
			return ObjectStore.Get<IfcColourRgb>(refDiffuseTransmissionColour);
		}
        // Registers the colour with the store under the attribute name, then caches the same
        // object for later reads.
        set { ObjectStore.SetInstanceAttribute<IfcColourRgb>(this, "DiffuseTransmissionColour", value); refDiffuseTransmissionColour = value; }
	}
	/// <desciption>
	/// Diffuse color of reflected light, this color is modified by the surface color
	/// </desciption>
	public IfcColourRgb DiffuseReflectionColour {
		get {
			if (refDiffuseReflectionColour == null) return null;
			return ObjectStore.Get<IfcColourRgb>(refDiffuseReflectionColour);
		}
        set { ObjectStore.SetInstanceAttribute<IfcColourRgb>(this, "DiffuseReflectionColour", value); refDiffuseReflectionColour = value; }
	}
	/// <desciption>
	/// Color of the transmitted highlight, also known as specular highlight
	/// </desciption>
	public IfcColourRgb TransmissionColour {
		get {
			if (refTransmissionColour == null) return null;
			return ObjectStore.Get<IfcColourRgb>(refTransmissionColour);
		}
        set { ObjectStore.SetInstanceAttribute<IfcColourRgb>(this, "TransmissionColour", value); refTransmissionColour = value; }
	}
	/// <desciption>
	/// Color of the reflected highlight, also known as specular highlight.
	/// This color effects the way metal shines and takes its color.
	/// </desciption>
	public IfcColourRgb ReflectanceColour {
		get {
			if (refReflectanceColour == null) return null;
			return ObjectStore.Get<IfcColourRgb>(refReflectanceColour);
		}
        set { ObjectStore.SetInstanceAttribute<IfcColourRgb>(this, "ReflectanceColour", value); refReflectanceColour = value; }
	}
	/// <summary>
	/// This does not call base.LoadValues, so only these four colour columns are read from the row.
	/// </summary>
	protected override void LoadValues(DataRow row) {
		long? val0 = row.Field<long?>("DiffuseTransmissionColour");
		// Each column is optional and independent. A null column leaves that colour null while the
		// others still load.
		if (val0.HasValue) {
			// The id is narrowed to int before lookup, so ids must fit in 32 bits.
			refDiffuseTransmissionColour = ObjectStore.Get<IfcColourRgb>((long) (int) val0.Value, false, null);
		}
		long? val1 = row.Field<long?>("DiffuseReflectionColour");
		if (val1.HasValue) {
			refDiffuseReflectionColour = ObjectStore.Get<IfcColourRgb>((long) (int) val1.Value, false, null);
		}
		long? val2 = row.Field<long?>("TransmissionColour");
		if (val2.HasValue) {
			refTransmissionColour = ObjectStore.Get<IfcColourRgb>((long) (int) val2.Value, false, null);
		}
		long? val3 = row.Field<long?>("ReflectanceColour");
		if (val3.HasValue) {
			refReflectanceColour = ObjectStore.Get<IfcColourRgb>((long) (int) val3.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
