/*
 * Maps a valve type's PredefinedType attribute to a typed enum, with AIRRELEASE as the fallback.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcValveType : IfcFlowControllerType {
        public IfcValveTypeEnum PredefinedType {
            get {
                object t = Attributes["PredefinedType"];
                // Exact member names are parsed, a stored enum is returned directly, and anything
                // else yields AIRRELEASE.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcValveTypeEnum), t)) {
                    return (IfcValveTypeEnum)System.Enum.Parse(typeof(IfcValveTypeEnum), (string)t);
                } else if (t is IfcValveTypeEnum) {
                    return (IfcValveTypeEnum)t;
                } else return IfcValveTypeEnum.AIRRELEASE;
            }
            set {
                this.SetAttribute<IfcValveTypeEnum>("PredefinedType", value);
            }
        }
    }
}
