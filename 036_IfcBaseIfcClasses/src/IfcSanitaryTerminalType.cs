/*
 * Adds a predefined terminal type enum, held in Attributes, to the flow terminal type base.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System;
    
    public class IfcSanitaryTerminalType : IfcFlowTerminalType {
        public IfcSanitaryTerminalTypeEnum PredefinedType {
            get{
                Object t = Attributes["PredefinedType"];
                // Only an exact member name or a stored enum value is honoured; null, empty or
                // unknown values read as BATH.
                if (t is String && !String.IsNullOrEmpty((String)t) && Enum.IsDefined(typeof(IfcSanitaryTerminalTypeEnum), (String)t)) {
                    return (IfcSanitaryTerminalTypeEnum)Enum.Parse(typeof(IfcSanitaryTerminalTypeEnum), (String)t);
                } else if (t is IfcSanitaryTerminalTypeEnum) {
                    return (IfcSanitaryTerminalTypeEnum)t;
                }
                else return IfcSanitaryTerminalTypeEnum.BATH;
            }
            set{
                SetAttribute("PredefinedType", value);
            }
        }
    }
}
