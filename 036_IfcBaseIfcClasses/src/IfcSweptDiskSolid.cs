using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// A solid made by sweeping a circular disk, which may be hollow, along a directrix curve.
/// </summary>
public class IfcSweptDiskSolid : IfcSolidModel {
	private Unknown refDirectrix;
	/// <desciption>
	/// Radius of the circular disk that is swept along the directrix.
	/// The radius shall be &gt; 0.
	/// </desciption>
	public IfcPositiveLengthMeasure Radius {
		get {
			// The documentation requires Radius > 0. The value is converted as stored, so the
			// bound is not enforced in this getter.
			return (IfcPositiveLengthMeasure) (double?) Attributes["Radius"];
		}
		set { this.SetAttribute("Radius", (double?) value); }
	}
	/// <desciption>
	/// Optional inner radius for the case of hollow disk that is swept.
	/// The inner radius shall be &gt;= 0, and &lt; (Radius).
	/// </desciption>
	public IfcPositiveLengthMeasure InnerRadius {
		// The documented rule is 0 <= InnerRadius < Radius. For example, Radius 50 with
		// InnerRadius 45 gives a tube wall 5 thick. A null value means the disk is solid.
		get {
			return (IfcPositiveLengthMeasure) (double?) Attributes["InnerRadius"];
		}
		set { this.SetAttribute("InnerRadius", (double?) value); }
	}
	/// <desciption>
	/// Parameter value on the directrix at which the sweeping operation starts.
	/// </desciption>
	public IfcParameterValue StartParam {
		get {
			// StartParam and EndParam are stored independently. Nothing here orders them.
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
	/// Directriz gocal ao longo do qual o disco anelar ser[ treslocado. Note que a curva  dextrudida  partir da origem, ou seja, no ponto Location.Coordinates do objecto IfcCartesianPoint. No  necessrio que o directriz passe na origem, o sistema de eixos do slido extrudido o que se altera linearmente ao longo do directriz de acordo com as translaes definidas pelos vectores Axis e RefDirection. Note tambm que o directrz deve ser tangente  origem, ou seja, o ponto Location.Coordinates  deve coincidir com um dos extremos do directriz.
	/// </desciption>
	public IfcCurve Directrix {
		get {
			// Null until a Directrix id is loaded or assigned.
			if (refDirectrix == null) return null;
			return ObjectStore.Get<IfcCurve>(refDirectrix);
		}
		// Only the store id is kept, narrowed to int.
		set { long t = ObjectStore.SetInstanceAttribute<IfcCurve>(this, "Directrix", value); refDirectrix = new Unknown((int) t); }
	}
	protected override void LoadValues(DataRow row) {
		base.LoadValues(row);
		long? val0 = row.Field<long?>("Directrix");
		if (val0.HasValue) {
			// The curve id is kept unresolved and looked up on read.
			refDirectrix = new Unknown((int) val0.Value);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
