/*
 * Maps the PredefinedType attribute of a transport element type between the Attributes store and a
 * typed enum, with ELEVATOR as the fallback.
 */
namespace Ifc.Base.IfcClasses {
    public class IfcTransportElementType : IfcElementType {
        public IfcTransportElementTypeEnum PredefinedType {
            get {
                object t = Attributes["PredefinedType"];
                // A stored name is parsed only if it exactly matches a member; null, empty or
                // unmatched values reach the fallback.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcTransportElementTypeEnum), t)) {
                    return (IfcTransportElementTypeEnum)System.Enum.Parse(typeof(IfcTransportElementTypeEnum), (string)t);
                } else if (t is IfcTransportElementTypeEnum) {
                    return (IfcTransportElementTypeEnum)t;
                } else return IfcTransportElementTypeEnum.ELEVATOR;
            }
            set {
                this.SetAttribute<IfcTransportElementTypeEnum>("PredefinedType", value);
            }
        }
    }
}
