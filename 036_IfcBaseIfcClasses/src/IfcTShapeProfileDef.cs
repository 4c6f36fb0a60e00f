namespace Ifc.Base.IfcClasses {
/// <summary>
/// A T-section profile. All dimensions are plain attributes in the attribute map.
/// </summary>
public class IfcTShapeProfileDef : IfcParameterizedProfileDef {
	/// <desciption>
	/// Overall depth
	/// </desciption>
	public IfcPositiveLengthMeasure Depth {
		get {
			// Each getter unboxes a stored double or null. A value of any other boxed type throws
			// on read.
			return (IfcPositiveLengthMeasure) (double?) Attributes["Depth"];
		}
		set { this.SetAttribute("Depth", (double?) value); }
	}
	/// <desciption>
	/// Flange width
	/// </desciption>
	public IfcPositiveLengthMeasure FlangeWidth {
		get {
			return (IfcPositiveLengthMeasure) (double?) Attributes["FlangeWidth"];
		}
		set { this.SetAttribute("FlangeWidth", (double?) value); }
	}
	/// <desciption>
	/// Waist thickness
	/// </desciption>
	public IfcPositiveLengthMeasure WebThickness {
		get {
			return (IfcPositiveLengthMeasure) (double?) Attributes["WebThickness"];
		}
		set { this.SetAttribute("WebThickness", (double?) value); }
	}
	/// <desciption>
	/// Flange thickness
	/// </desciption>
	public IfcPositiveLengthMeasure FlangeThickness {
		get {
			return (IfcPositiveLengthMeasure) (double?) Attributes["FlangeThickness"];
		}
		set { this.SetAttribute("FlangeThickness", (double?) value); }
	}
	/// <desciption>
	/// Fillet radius, between web and flange
	/// </desciption>
	public IfcPositiveLengthMeasure FilletRadius {
		get {
			// The radii are optional. A null attribute becomes a null passed into the measure
			// conversion.
			return (IfcPositiveLengthMeasure) (double?) Attributes["FilletRadius"];
		}
		set { this.SetAttribute("FilletRadius", (double?) value); }
	}
	/// <desciption>
	/// Transition radius to flange edge
	/// </desciption>
	public IfcPositiveLengthMeasure FlangeEdgeRadius {
		get {
			return (IfcPositiveLengthMeasure) (double?) Attributes["FlangeEdgeRadius"];
		}
		set { this.SetAttribute("FlangeEdgeRadius", (double?) value); }
	}
	/// <desciption>
	/// Transition radius to web edge
	/// </desciption>
	public IfcPositiveLengthMeasure WebEdgeRadius {
		get {
			return (IfcPositiveLengthMeasure) (double?) Attributes["WebEdgeRadius"];
		}
		set { this.SetAttribute("WebEdgeRadius", (double?) value); }
	}
	/// <desciption>
	/// Slope of the web at the side faces
	/// </desciption>
	public IfcPlaneAngleMeasure WebSlope {
		get {
			// The slopes are plane angles and are stored as raw doubles with no unit conversion
			// here.
			return (IfcPlaneAngleMeasure) (double?) Attributes["WebSlope"];
		}
		set { this.SetAttribute("WebSlope", (double?) value); }
	}
	/// <desciption>
	/// Slope of the flange at the bottom face
	/// </desciption>
	public IfcPlaneAngleMeasure FlangeSlope {
		get {
			return (IfcPlaneAngleMeasure) (double?) Attributes["FlangeSlope"];
		}
		set { this.SetAttribute("FlangeSlope", (double?) value); }
	}
	/// <desciption>
	/// Offset from the mid-plane of the waist to the profiles centroidal Y-axis. 0 is default.
	/// </desciption>
	public IfcPositiveLengthMeasure CentreOfGravityInY {
		get {
			// The documentation says 0 is the default, but an unset attribute still reads as null,
			// not 0.
			return (IfcPositiveLengthMeasure) (double?) Attributes["CentreOfGravityInY"];
		}
		set { this.SetAttribute("CentreOfGravityInY", (double?) value); }
	}
}

} // namespace Ifc.Base.IfcClasses
