using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// The abstract base for solids swept from a profile. The profile is held as an id, while the
/// placement is held as a loaded object.
/// </summary>
public abstract class IfcSweptAreaSolid : IfcSolidModel {
	private Unknown refSweptArea;
	private IfcAxis2Placement3D refPosition;
	/// <desciption>
	/// Area that is swept along the directrix of the swept area solid. It is defined in the XY plane of the
	/// position coordinate system.
	/// </desciption>
	public IfcProfileDef SweptArea {
		get {
			if (refSweptArea == null) return null;
			// The profile is resolved from the store on each read, using the stored id.
			return ObjectStore.Get<IfcProfileDef>(refSweptArea);
		}
		// The id returned by the store must fit in an int, because it is narrowed when kept.
		set { long t = ObjectStore.SetInstanceAttribute<IfcProfileDef>(this, "SweptArea", value); refSweptArea = new Unknown((int) t); }
	}
	/// <desciption>
	/// Coordinate system, defined by its right hand axis placement, for the swept area (i.e. point where it
	/// will be swept along the profile) and for the resulting solid.
	/// </desciption>
	public IfcAxis2Placement3D Position {
		get {
			if (refPosition == null) return null;
			return ObjectStore.Get<IfcAxis2Placement3D>(refPosition);
		}
        set { ObjectStore.SetInstanceAttribute<IfcAxis2Placement3D>(this, "Position", value); refPosition = value; }
	}
	/// <summary>
	/// Base columns load first, then the two optional references. A null column leaves that
	/// reference null.
	/// </summary>
	protected override void LoadValues(DataRow row) {
		base.LoadValues(row);
		long? val0 = row.Field<long?>("SweptArea");
		if (val0.HasValue) {
			refSweptArea = new Unknown((int) val0.Value);
		}
		long? val1 = row.Field<long?>("Position");
		if (val1.HasValue) {
			// The placement is resolved eagerly, in contrast to SweptArea, which stays an
			// unresolved id.
			refPosition = ObjectStore.Get<IfcAxis2Placement3D>((long) (int) val1.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
