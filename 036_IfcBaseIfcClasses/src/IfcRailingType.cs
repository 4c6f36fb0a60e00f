using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The railing type defines an element type to a railing. The type is either inherited from the base element type or set explicetly by the enumeration IfcRailingType. Predefined type USERDEFINED is supported for any kind of application-specific types. The name may be given to that user defined type.</para>
    /// 
    /// </summary>
    public class IfcRailingType : IfcBuildingElementType 
    {
        /// <summary>
        /// <para>Identifies the predefined types of a railing element from which the type required may be set.</para>
        /// 
        /// </summary>
        public IfcRailingTypeEnum PredefinedType
        {
            get
            {
                // String values must match an enum member name exactly to be parsed.
                object t = Attributes["PredefinedType"];
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcRailingTypeEnum), t))
                    {
                        return (IfcRailingTypeEnum)Enum.Parse(typeof(IfcRailingTypeEnum), (string)t);
                    }
                else if (t is IfcRailingTypeEnum)
                    {
                        return (IfcRailingTypeEnum)t;
                    }
            else
                return IfcRailingTypeEnum.HANDRAIL;
            }
            set
            {
                SetAttribute<IfcRailingTypeEnum>("PredefinedType", (IfcRailingTypeEnum)value);
            }
        }
    }
}
