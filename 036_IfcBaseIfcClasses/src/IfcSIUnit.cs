/*
 * Holds an optional prefix and a required unit name as enums in Attributes. Each is parsed from a
 * stored member name or taken from a stored enum value.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System;
    
    public class IfcSIUnit : IfcNamedUnit  {
        public IfcSIPrefix? Prefix {
            get{
                Object t = Attributes["Prefix"];
                // Unlike Name, an unparseable or missing value yields null rather than a default
                // member.
                if (t is String && !String.IsNullOrEmpty((String)t) && Enum.IsDefined(typeof(IfcSIPrefix), (String)t)) {
                    return((IfcSIPrefix)Enum.Parse(typeof(IfcSIPrefix), (String)t));
                } else if (t is IfcSIPrefix) {
                    return (IfcSIPrefix)t;
                }
                else return null;
            }
            set{
                SetAttribute("Prefix", value);
            }
        }
        public IfcSIUnitName Name {
            get{
                Object t = Attributes["Name"];
                // An empty, unknown or differently cased name falls back to AMPERE.
                if (t is String && !String.IsNullOrEmpty((String)t) && Enum.IsDefined(typeof(IfcSIUnitName), (String)t)) {
                    return (IfcSIUnitName)Enum.Parse(typeof(IfcSIUnitName), (String)t);
                } else if (t is IfcSIUnitName) {
                    return (IfcSIUnitName)t;
                }
                else return IfcSIUnitName.AMPERE;
            }
            set{
                SetAttribute("Name", value);
            }
        }
    }
}
