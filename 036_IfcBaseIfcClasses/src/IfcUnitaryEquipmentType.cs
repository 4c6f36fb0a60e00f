/*
 * Maps the PredefinedType attribute of a unitary equipment type between the Attributes store and a
 * typed enum, defaulting to AIRHANDLER.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcUnitaryEquipmentType : IfcEnergyConversionDeviceType {
        public IfcUnitaryEquipmentTypeEnum PredefinedType {
            get {
                object t = Attributes["PredefinedType"];
                // A string is parsed only after IsDefined confirms an exact member name; null,
                // empty or other values fall back to AIRHANDLER.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcUnitaryEquipmentTypeEnum), t)) {
                    return (IfcUnitaryEquipmentTypeEnum)System.Enum.Parse(typeof(IfcUnitaryEquipmentTypeEnum), (string)t);
                } else if (t is IfcUnitaryEquipmentTypeEnum) {
                    return (IfcUnitaryEquipmentTypeEnum)t;
                } else return IfcUnitaryEquipmentTypeEnum.AIRHANDLER;
            }
            set {
                this.SetAttribute<IfcUnitaryEquipmentTypeEnum>("PredefinedType", value);
            }
        }
    }
}
