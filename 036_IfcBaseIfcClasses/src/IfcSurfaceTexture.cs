using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// The abstract base for textures. It holds tiling flags, the texture kind and an optional 2D
/// transform, which is kept as an id.
/// </summary>
public abstract class IfcSurfaceTexture : Instance {
	private Unknown refTextureTransform;
	/// <desciption>
	/// Whether the texture image should be repeated and therefore tiled in the S (u) direction
	/// </desciption>
	public bool? RepeatS {
		get {
			// Null means the repeat flag was never set. It is not the same as false.
			return (bool?) Attributes["RepeatS"];
		}
		set { this.SetAttribute("RepeatS", value); }
	}
	/// <desciption>
	/// Whether the texture image should be repeated and therefore tiled in the T (v) direction.
	/// </desciption>
	public bool? RepeatT {
		get {
			return (bool?) Attributes["RepeatT"];
		}
		set { this.SetAttribute("RepeatT", value); }
	}
	/// <desciption>
	/// The type of surface texture provided.
	/// </desciption>
	public IfcSurfaceTextureEnum TextureType {
		get {
			object item = Attributes["TextureType"];
			// The name match is case-sensitive. A value that does not match falls through to the
			// default below.
			if (item is string && !string.IsNullOrEmpty((string) item) && System.Enum.IsDefined(typeof(IfcSurfaceTextureEnum), item)) return (IfcSurfaceTextureEnum) System.Enum.Parse(typeof(IfcSurfaceTextureEnum), (string) item);
			if (item is IfcSurfaceTextureEnum) return (IfcSurfaceTextureEnum) item;
			// Absent or unrecognised values read as BUMP, so an unset type looks like an explicit
			// BUMP.
			return IfcSurfaceTextureEnum.BUMP;
		}
		set { this.SetAttribute("TextureType", value); }
	}
	/// <desciption>
	/// Cartesian transformation operator 2D that transforms the surface texture coordinates
	/// either to match the modelled coordinates of the object, module repeated application, or to
	/// rearrange the image by subsequent (offset and translation) operations.
	/// The transformation operation converts the 2D texture coordinates [s, t] at the target object to the
	/// 2D texture coordinates [u,v] at the texture image.
	/// The mapping has the following properties:
	/// - The origin of the target object (s=0, t=0) is by default mapped to the lower left corner
	/// (u=0, v=0) of the texture image.
	/// - The positive s coordinate points to the right (u positive), and the negative s coordinate
	/// points to the left (u negative).
	/// - The positive t coordinate points upwards (v positive), and the negative t coordinate points
	/// downwards (v negative).
	/// - The range [0.0, 1.0] for parameters u and v measures across the corresponding height and
	/// width of the source image.
	/// </desciption>
	public IfcCartesianTransformationOperator2D TextureTransform {
		get {
			// No transform id means no transform. Callers get null and should apply the default
			// mapping described above.
			if (refTextureTransform == null) return null;
			return ObjectStore.Get<IfcCartesianTransformationOperator2D>(refTextureTransform);
		}
		// Only the id returned by the store is kept, narrowed to int. Reads resolve it fresh each
		// time.
		set { long t = ObjectStore.SetInstanceAttribute<IfcCartesianTransformationOperator2D>(this, "TextureTransform", value); refTextureTransform = new Unknown((int) t); }
	}
	/// <summary>
	/// Reads only the TextureTransform column. No base columns are read here.
	/// </summary>
	protected override void LoadValues(DataRow row) {
		long? val0 = row.Field<long?>("TextureTransform");
		if (val0.HasValue) {
			refTextureTransform = new Unknown((int) val0.Value);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
