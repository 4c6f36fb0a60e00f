namespace Ifc.Base.IfcClasses {
/// <summary>
/// A flow storage device type whose kind is given by PredefinedType.
/// </summary>
public class IfcTankType : IfcFlowStorageDeviceType {
	/// <desciption>
	/// Predefined generic types for a tank that are specific to the type by assignment.
	/// </desciption>
	public IfcTankTypeEnum PredefinedType {
		get {
			object item = Attributes["PredefinedType"];
			// A stored string must match an enum name exactly, including case, to be parsed.
			if (item is string && !string.IsNullOrEmpty((string) item) && System.Enum.IsDefined(typeof(IfcTankTypeEnum), item)) return (IfcTankTypeEnum) System.Enum.Parse(typeof(IfcTankTypeEnum), (string) item);
			if (item is IfcTankTypeEnum) return (IfcTankTypeEnum) item;
			// Missing or unrecognised values read as PREFORMED.
			return IfcTankTypeEnum.PREFORMED;
		}
		set { this.SetAttribute("PredefinedType", value); }
	}
}

} // namespace Ifc.Base.IfcClasses
