using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// A group that carries the inverse link to the buildings it serves.
/// </summary>
public class IfcSystem : IfcGroup {
	private Aggregate<IfcRelServicesBuildings> invAggServicesBuildings;
	/// <desciption>
	/// Related building services by virtue of which the building services element is delivering its function to a spatial structure.
	/// </desciption>
	public Aggregate<IfcRelServicesBuildings> ServicesBuildings {
		// Read-only because the link is an inverse, filled only from the ServicesBuildings column
		// at load time.
		get {
			if (invAggServicesBuildings == null) return null;
			return ObjectStore.Get<Aggregate<IfcRelServicesBuildings>>(invAggServicesBuildings);
		}
	}
	protected override void LoadValues(DataRow row) {
		base.LoadValues(row);
		long? val0 = row.Field<long?>("ServicesBuildings");
		if (val0.HasValue) {
			// A null column leaves the inverse null, so callers get null and not an empty set.
			invAggServicesBuildings = ObjectStore.Get<Aggregate<IfcRelServicesBuildings>>((long) (int) val0.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
