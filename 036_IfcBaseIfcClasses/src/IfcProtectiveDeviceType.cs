using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcProtectiveDeviceType defines a generic type for a protective device.</para>
    /// <para>NOTE: Further instances of the IfcProtectiveDeviceType may be defined by the IfcFlowControllerType.ElementType.</para>
    /// 
    /// </summary>
    public class IfcProtectiveDeviceType : IfcFlowControllerType 
    {
        /// <summary>
        /// <para>Predefined generic types for a protective device.</para>
        /// 
        /// </summary>
        public IfcProtectiveDeviceTypeEnum PredefinedType
        {
            get
            {
                // The attribute may hold the enum name as a string or an already typed enum value;
                // both forms are accepted.
                object t = Attributes["PredefinedType"];
                // Enum.IsDefined on a string is case-sensitive, so a name in a different case
                // falls through to the default.
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcProtectiveDeviceTypeEnum), t))
                    {
                        return (IfcProtectiveDeviceTypeEnum)Enum.Parse(typeof(IfcProtectiveDeviceTypeEnum), (string)t);
                    }
                else if (t is IfcProtectiveDeviceTypeEnum)
                    {
                        return (IfcProtectiveDeviceTypeEnum)t;
                    }
            else
                return IfcProtectiveDeviceTypeEnum.FUSEDISCONNECTOR;
            }
            set
            {
                SetAttribute<IfcProtectiveDeviceTypeEnum>("PredefinedType", (IfcProtectiveDeviceTypeEnum)value);
            }
        }
    }
}
