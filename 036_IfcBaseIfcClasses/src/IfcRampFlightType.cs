using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The ramp flight type defines an element type to a generic ramp flight. The type is either inherited from the base element type or set explicetly be the enumeration IfcRampFlightType. Predefined type USERDEFINED is supported for any kind of application-specific types. The name may be given to that user defined type.</para>
    /// 
    /// </summary>
    public class IfcRampFlightType : IfcBuildingElementType 
    {
        /// <summary>
        /// <para>Identifies the predefined types of a stair flight element from which the type required may be set.</para>
        /// 
        /// </summary>
        public IfcRampFlightTypeEnum PredefinedType
        {
            get
            {
                // Exact enum names are parsed; anything else drops to the default below.
                object t = Attributes["PredefinedType"];
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcRampFlightTypeEnum), t))
                    {
                        return (IfcRampFlightTypeEnum)Enum.Parse(typeof(IfcRampFlightTypeEnum), (string)t);
                    }
                else if (t is IfcRampFlightTypeEnum)
                    {
                        return (IfcRampFlightTypeEnum)t;
                    }
            else
                return IfcRampFlightTypeEnum.STRAIGHT;
            }
            set
            {
                SetAttribute<IfcRampFlightTypeEnum>("PredefinedType", (IfcRampFlightTypeEnum)value);
            }
        }
    }
}
