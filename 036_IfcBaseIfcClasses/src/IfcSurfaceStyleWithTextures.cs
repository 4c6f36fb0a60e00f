/*
 * Holds a surface style's texture collection, read as an aggregate id from a data row in
 * LoadValues and resolved through ObjectStore when Textures is read.
 */
using System.Data;

namespace Ifc.Base.IfcClasses {

public class IfcSurfaceStyleWithTextures : Instance, IfcSurfaceStyleElementSelect {
	private Aggregate<IfcSurfaceTexture> aggTextures;
	/// <desciption>
	/// Collection of textures defined within the context of this surface style
	/// </desciption>
	public Aggregate<IfcSurfaceTexture> Textures {
		get {
			if (aggTextures == null) return null;
			return ObjectStore.Get<Aggregate<IfcSurfaceTexture>>(aggTextures);
		}
        set { ObjectStore.SetAggregateAttribute<IfcSurfaceTexture>(this, "Textures", value); aggTextures = value; }
	}
	protected override void LoadValues(DataRow row) {
		long? val0 = row.Field<long?>("Textures");
		// A null Textures column leaves aggTextures null, so the getter returns null instead of an
		// empty aggregate.
		if (val0.HasValue) {
			aggTextures = ObjectStore.Get<Aggregate<IfcSurfaceTexture>>((long) (int) val0.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
