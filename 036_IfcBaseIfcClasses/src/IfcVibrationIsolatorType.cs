/*
 * Maps a vibration isolator type's PredefinedType attribute between the Attributes store and a
 * typed enum, defaulting to COMPRESSION.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcVibrationIsolatorType : IfcDiscreteAccessoryType {
        public IfcVibrationIsolatorTypeEnum PredefinedType {
            get {
                object t = Attributes["PredefinedType"];
                // A stored name is parsed only when it exactly matches a member; null, empty,
                // unknown names or other types all return COMPRESSION.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcVibrationIsolatorTypeEnum), t)) {
                    return (IfcVibrationIsolatorTypeEnum)System.Enum.Parse(typeof(IfcVibrationIsolatorTypeEnum), (string)t);
                } else if (t is IfcVibrationIsolatorTypeEnum) {
                    return (IfcVibrationIsolatorTypeEnum)t;
                } else return IfcVibrationIsolatorTypeEnum.COMPRESSION;
            }
            set {
                this.SetAttribute<IfcVibrationIsolatorTypeEnum>("PredefinedType", value);
            }
        }
    }
}
