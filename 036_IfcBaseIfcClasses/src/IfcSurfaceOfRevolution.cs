using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// A surface made by revolving the swept curve about AxisPosition.
/// </summary>
public class IfcSurfaceOfRevolution : IfcSweptSurface {
	private IfcAxis1Placement refAxisPosition;
	/// <desciption>
	/// The position of the revolution axis. The axis direction is defined by the Z axis of the
	/// IfcAxis2Placement3D object.
	/// </desciption>
	public IfcAxis1Placement AxisPosition {
		get {
			if (refAxisPosition == null) return null;
			return ObjectStore.Get<IfcAxis1Placement>(refAxisPosition);
		}
        // Caches the assigned object itself after it is registered with the store.
        set { ObjectStore.SetInstanceAttribute<IfcAxis1Placement>(this, "AxisPosition", value); refAxisPosition = value; }
	}
	protected override void LoadValues(DataRow row) {
		base.LoadValues(row);
		long? val0 = row.Field<long?>("AxisPosition");
		if (val0.HasValue) {
			// The placement is resolved eagerly. The id must fit in an int.
			refAxisPosition = ObjectStore.Get<IfcAxis1Placement>((long) (int) val0.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
