namespace Ifc.Base.IfcClasses {
/// <summary>
/// A flow controller type whose kind is given by PredefinedType.
/// </summary>
public class IfcSwitchingDeviceType : IfcFlowControllerType {
	/// <desciption>
	/// Predefined generic types for a switching device that are specific to the type by assignment.
	/// </desciption>
	public IfcSwitchingDeviceTypeEnum PredefinedType {
		get {
			object item = Attributes["PredefinedType"];
			// An exact, case-sensitive enum name stored as a string is parsed. Other strings fall
			// through.
			if (item is string && !string.IsNullOrEmpty((string) item) && System.Enum.IsDefined(typeof(IfcSwitchingDeviceTypeEnum), item)) return (IfcSwitchingDeviceTypeEnum) System.Enum.Parse(typeof(IfcSwitchingDeviceTypeEnum), (string) item);
			if (item is IfcSwitchingDeviceTypeEnum) return (IfcSwitchingDeviceTypeEnum) item;
			// Missing or unknown values read as CONTACTOR. An unset type is therefore
			// indistinguishable from a real contactor.
			return IfcSwitchingDeviceTypeEnum.CONTACTOR;
		}
		set { this.SetAttribute("PredefinedType", value); }
	}
}

} // namespace Ifc.Base.IfcClasses
