using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcRamp is a device that can be of a number of different types, with different general and optional attritbutes, depending on the type.</para>
    /// 
    /// </summary>
    public class IfcRamp : IfcBuildingElement 
    {
        /// <summary>
        /// <para>Identifies the predefined types of a ramp element from which the type required may be set. Default value if type not defined is IfcRampType.STRAIGHT_RUN_RAMP.</para>
        /// 
        /// </summary>
        public IfcRampTypeEnum ShapeType
        {
            get
            {
                // Accepts the enum name as a string or a typed enum value.
                object t = Attributes["ShapeType"];
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcRampTypeEnum), t))
                    {
                        return (IfcRampTypeEnum)Enum.Parse(typeof(IfcRampTypeEnum), (string)t);
                    }
                else if (t is IfcRampTypeEnum)
                    {
                        return (IfcRampTypeEnum)t;
                    }
            else
                return IfcRampTypeEnum.STRAIGHT_RUN_RAMP;
            }
            set
            {
                SetAttribute<IfcRampTypeEnum>("ShapeType", (IfcRampTypeEnum)value);
            }
        }
    }
}
