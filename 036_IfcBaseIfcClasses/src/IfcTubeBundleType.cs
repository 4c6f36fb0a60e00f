/*
 * Maps the PredefinedType attribute of a tube bundle type between the Attributes store and a typed
 * enum, defaulting to FINNED.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcTubeBundleType : IfcEnergyConversionDeviceType {
        public IfcTubeBundleTypeEnum PredefinedType {
            get {
                object t = Attributes["PredefinedType"];
                // Only an exact member name is parsed; a boxed enum passes through, and null,
                // empty or unknown names return FINNED.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcTubeBundleTypeEnum), t)) {
                    return (IfcTubeBundleTypeEnum)System.Enum.Parse(typeof(IfcTubeBundleTypeEnum), (string)t);
                } else if (t is IfcTubeBundleTypeEnum) {
                    return (IfcTubeBundleTypeEnum)t;
                } else return IfcTubeBundleTypeEnum.FINNED;
            }
            set {
                this.SetAttribute<IfcTubeBundleTypeEnum>("PredefinedType", value);
            }
        }
    }
}
