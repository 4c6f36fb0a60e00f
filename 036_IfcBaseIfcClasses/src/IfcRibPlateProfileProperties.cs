/*
 * Adds four length measures and a rib direction to the profile properties base, all kept in the
 * inherited Attributes table. Length values pass through double? on read and write. Direction
 * accepts either a stored member name or an enum value.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System;
    
    public class IfcRibPlateProfileProperties : IfcProfileProperties {
        public IfcPositiveLengthMeasure Thickness {
            get{
                // The stored object must be a boxed double or null; another boxed numeric type,
                // such as an int, makes this unboxing cast throw.
                return (IfcPositiveLengthMeasure)(double?)Attributes["Thickness"];
            }
            set{
                SetAttribute("Thickness", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure RibHeight {
            get{
                return (IfcPositiveLengthMeasure)(double?)Attributes["RibHeight"];
            }
            set{
                SetAttribute("RibHeight", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure RibWidth {
            get{
                return (IfcPositiveLengthMeasure)(double?)Attributes["RibWidth"];
            }
            set{
                SetAttribute("RibWidth", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure RibSpacing {
            get{
                return (IfcPositiveLengthMeasure)(double?)Attributes["RibSpacing"];
            }
            set{
                SetAttribute("RibSpacing", (double?)value);
            }
        }
        public IfcRibPlateDirectionEnum Direction {
            get{
                Object t = Attributes["Direction"];
                // Only an exact, case-sensitive member name parses. Null, an empty string or an
                // unknown name returns DIRECTION_X, so a missing value reads the same as that
                // member.
                if (t is String && !String.IsNullOrEmpty((String)t) && Enum.IsDefined(typeof(IfcRibPlateDirectionEnum), (String)t)) {
                    return (IfcRibPlateDirectionEnum)Enum.Parse(typeof(IfcRibPlateDirectionEnum), (String)t);
                } else if (t is IfcRibPlateDirectionEnum) {
                    return (IfcRibPlateDirectionEnum)t;
                }
                else return IfcRibPlateDirectionEnum.DIRECTION_X;
            }
            set{
                SetAttribute("Direction", value);
            }
        }
    }
}
