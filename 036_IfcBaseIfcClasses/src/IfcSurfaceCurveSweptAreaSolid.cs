using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// A solid swept along a directrix curve that lies on a reference surface. The directrix and the
/// surface are kept as bare ids and are resolved from the object store on each read.
/// </summary>
public class IfcSurfaceCurveSweptAreaSolid : IfcSweptAreaSolid {
	private Unknown refDirectrix;
	private Unknown refReferenceSurface;
	/// <desciption>
	/// Parameter value on the directrix at which the sweeping operation starts.
	/// </desciption>
	public IfcParameterValue StartParam {
		get {
			// The stored value is unboxed as double? and then converted, so a missing attribute
			// reaches the IfcParameterValue conversion as null.
			return (IfcParameterValue) (double?) Attributes["StartParam"];
		}
		set { this.SetAttribute("StartParam", (double?) value); }
	}
	/// <desciption>
	/// Parameter value on the directrix at which the sweeping operation ends.
	/// </desciption>
	public IfcParameterValue EndParam {
		get {
			return (IfcParameterValue) (double?) Attributes["EndParam"];
		}
		set { this.SetAttribute("EndParam", (double?) value); }
	}
	/// <desciption>
	/// Curve along which the surface curve along which the swept area solid has been created.
	/// </desciption>
	public IfcCurve Directrix {
		get {
			// Null means the row had no Directrix id and the setter has never run.
			if (refDirectrix == null) return null;
			return ObjectStore.Get<IfcCurve>(refDirectrix);
		}
		// The store returns the id of the assigned curve. Only that id is kept, narrowed to int,
		// so later reads fetch the current stored object.
		set { long t = ObjectStore.SetInstanceAttribute<IfcCurve>(this, "Directrix", value); refDirectrix = new Unknown((int) t); }
	}
	/// <desciption>
	/// Reference surface.
	/// </desciption>
	public IfcSurface ReferenceSurface {
		get {
			if (refReferenceSurface == null) return null;
			return ObjectStore.Get<IfcSurface>(refReferenceSurface);
		}
		set { long t = ObjectStore.SetInstanceAttribute<IfcSurface>(this, "ReferenceSurface", value); refReferenceSurface = new Unknown((int) t); }
	}
	/// <summary>
	/// The base columns load first. Each reference here is optional, and a null column leaves its
	/// field unset.
	/// </summary>
	protected override void LoadValues(DataRow row) {
		base.LoadValues(row);
		long? val0 = row.Field<long?>("Directrix");
		if (val0.HasValue) {
			// The id is kept unresolved, so no object is loaded here.
			refDirectrix = new Unknown((int) val0.Value);
		}
		long? val1 = row.Field<long?>("ReferenceSurface");
		if (val1.HasValue) {
			refReferenceSurface = new Unknown((int) val1.Value);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
