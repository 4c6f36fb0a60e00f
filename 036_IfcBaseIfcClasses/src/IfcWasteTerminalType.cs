/*
 * Maps a waste terminal type's PredefinedType attribute between the Attributes store and a typed
 * enum, defaulting to FLOORTRAP.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcWasteTerminalType : IfcFlowTerminalType {
        public IfcWasteTerminalTypeEnum PredefinedType {
            get {
                object t = Attributes["PredefinedType"];
                // IsDefined guards Enum.Parse, so only an exact member name is parsed; null, empty
                // or unmatched values return FLOORTRAP.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcWasteTerminalTypeEnum), t)) {
                    return (IfcWasteTerminalTypeEnum)System.Enum.Parse(typeof(IfcWasteTerminalTypeEnum), (string)t);
                } else if (t is IfcWasteTerminalTypeEnum) {
                    return (IfcWasteTerminalTypeEnum)t;
                } else return IfcWasteTerminalTypeEnum.FLOORTRAP;
            }
            set {
                this.SetAttribute<IfcWasteTerminalTypeEnum>("PredefinedType", value);
            }
        }
    }
}
