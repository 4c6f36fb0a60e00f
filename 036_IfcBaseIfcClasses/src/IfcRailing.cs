using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcRailing is a device that can be of a number of different types, with appropriate general and optional attritbutes.</para>
    /// 
    /// </summary>
    public class IfcRailing : IfcBuildingElement 
    {
        /// <summary>
        /// <para>Identifies the predefined types of a railing element from which the type required may be set.</para>
        /// 
        /// </summary>
        public System.Nullable<IfcRailingTypeEnum> PredefinedType
        {
            get
            {
                // Unlike IfcRailingType, this getter returns null for an unset or unrecognised
                // value instead of a default member.
                object t = Attributes["PredefinedType"];
                // Only exact member names match; any other string reads as null.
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
                return null;
            }
            set
            {
                // Setting null stores a null nullable, which reads back as null.
                SetAttribute<System.Nullable<IfcRailingTypeEnum>>("PredefinedType", (System.Nullable<IfcRailingTypeEnum>)value);
            }
        }
    }
}
