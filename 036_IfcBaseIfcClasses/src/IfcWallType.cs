/*
 * Maps a wall type's PredefinedType attribute to a typed enum, falling back to STANDARD.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcWallType : IfcBuildingElementType {
        public IfcWallTypeEnum PredefinedType {
            get {
                object t = Attributes["PredefinedType"];
                // Exact member names are parsed, a boxed enum is returned unchanged, and any other
                // value yields STANDARD.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcWallTypeEnum), t)) {
                    return (IfcWallTypeEnum)System.Enum.Parse(typeof(IfcWallTypeEnum), (string)t);
                } else if (t is IfcWallTypeEnum) {
                    return (IfcWallTypeEnum)t;
                } else return IfcWallTypeEnum.STANDARD;
            }
            set {
                this.SetAttribute<IfcWallTypeEnum>("PredefinedType", value);
            }
        }
    }
}
