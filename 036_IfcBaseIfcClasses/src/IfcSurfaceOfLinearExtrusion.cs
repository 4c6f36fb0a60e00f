using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// A surface made by extruding the swept curve by Depth along ExtrudedDirection.
/// </summary>
public class IfcSurfaceOfLinearExtrusion : IfcSweptSurface {
	private IfcDirection refExtrudedDirection;
	/// <desciption>
	/// Distance of translation between profile and surface along the axis.
	/// </desciption>
	public IfcLengthMeasure Depth {
		get {
			// The stored value must be a boxed double or null, or the unbox throws.
			return (IfcLengthMeasure) (double?) Attributes["Depth"];
		}
		set { this.SetAttribute("Depth", (double?) value); }
	}
	/// <desciption>
	/// Direction of the axis of the extrusion.
	/// </desciption>
	public IfcDirection ExtrudedDirection {
		get {
			// Reads pass the cached direction back through the store instead of returning the
			// field directly.
			if (refExtrudedDirection == null) return null;
			return ObjectStore.Get<IfcDirection>(refExtrudedDirection);
		}
        // The object itself is cached, not an id. This differs from the Unknown-based references
        // in the sibling classes.
        set { ObjectStore.SetInstanceAttribute<IfcDirection>(this, "ExtrudedDirection", value); refExtrudedDirection = value; }
	}
	protected override void LoadValues(DataRow row) {
		base.LoadValues(row);
		long? val0 = row.Field<long?>("ExtrudedDirection");
		if (val0.HasValue) {
			// The direction is resolved eagerly at load time. The id is narrowed to int first, so
			// it must fit in 32 bits.
			refExtrudedDirection = ObjectStore.Get<IfcDirection>((long) (int) val0.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
