using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// A presentation style that collects rendering elements for one or both sides of a surface.
/// </summary>
public class IfcSurfaceStyle : IfcPresentationStyle, IfcPresentationStyleSelect {
	private Aggregate<object> aggStyles;
	/// <desciption>
	/// The side for which this style applies; positive, negative or both.
	/// </desciption>
	public IfcSurfaceSide Side {
		get {
			object item = Attributes["Side"];
			// A string is accepted only if it exactly matches a member name of IfcSurfaceSide, and
			// the match is case-sensitive.
			if (item is string && !string.IsNullOrEmpty((string) item) && System.Enum.IsDefined(typeof(IfcSurfaceSide), item)) return (IfcSurfaceSide) System.Enum.Parse(typeof(IfcSurfaceSide), (string) item);
			if (item is IfcSurfaceSide) return (IfcSurfaceSide) item;
			// An absent, empty or unrecognised value reads as POSITIVE, so a read never throws
			// here.
			return IfcSurfaceSide.POSITIVE;
		}
		set { this.SetAttribute("Side", value); }
	}
	/// <desciption>
	/// Set of surface rendering techniques that may be applied to the surface.
	/// </desciption>
	public Aggregate<object> Styles {
		get {
			if (aggStyles == null) return null;
			return ObjectStore.Get<Aggregate<object>>(aggStyles);
		}
		// The aggregate is registered with the store and then cached. Its element type is object
		// because it holds mixed style elements.
		set { ObjectStore.SetAggregateAttribute<object>(this, "Styles", value); aggStyles = value; }
	}
	protected override void LoadValues(DataRow row) {
		base.LoadValues(row);
		long? val0 = row.Field<long?>("Styles");
		if (val0.HasValue) {
			// A null Styles column leaves the aggregate null, so Styles returns null rather than
			// an empty set.
			aggStyles = ObjectStore.Get<Aggregate<object>>((long) (int) val0.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
