using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// The abstract base for surfaces swept from a profile curve. The profile is held as an id, while
/// the position is held as a loaded object.
/// </summary>
public abstract class IfcSweptSurface : IfcSurface {
	private Unknown refSweptCurve;
	private IfcAxis2Placement3D refPosition;
	/// <desciption>
	/// Planar curve that is swept around the revolution axis. The curve is defined in the XZ plane of
	/// position coordinate system.
	/// </desciption>
	public IfcProfileDef SweptCurve {
		get {
			if (refSweptCurve == null) return null;
			// The profile is resolved from the store on every read using the stored id.
			return ObjectStore.Get<IfcProfileDef>(refSweptCurve);
		}
		// Keeps the store-returned id, narrowed to int, and not the object itself.
		set { long t = ObjectStore.SetInstanceAttribute<IfcProfileDef>(this, "SweptCurve", value); refSweptCurve = new Unknown((int) t); }
	}
	/// <desciption>
	/// Position of the sweeping curve.
	/// </desciption>
	public IfcAxis2Placement3D Position {
		get {
			if (refPosition == null) return null;
			return ObjectStore.Get<IfcAxis2Placement3D>(refPosition);
		}
        set { ObjectStore.SetInstanceAttribute<IfcAxis2Placement3D>(this, "Position", value); refPosition = value; }
	}
	protected override void LoadValues(DataRow row) {
		// The base IfcSurface columns must load before the swept references.
		base.LoadValues(row);
		long? val0 = row.Field<long?>("SweptCurve");
		if (val0.HasValue) {
			refSweptCurve = new Unknown((int) val0.Value);
		}
		long? val1 = row.Field<long?>("Position");
		if (val1.HasValue) {
			// The position is resolved eagerly and cached. Its id must fit in 32 bits.
			refPosition = ObjectStore.Get<IfcAxis2Placement3D>((long) (int) val1.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
