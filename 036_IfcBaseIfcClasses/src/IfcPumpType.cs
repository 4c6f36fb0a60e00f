using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcPumpType defines a generic type for a pump, although a subclass of IfcFlowMovingDeviceType.</para>
    /// <para>NOTE: Further instances of the IfcPumpType may be defined by the IfcFlowMovingDeviceType.ElementType.</para>
    /// 
    /// </summary>
    public class IfcPumpType : IfcFlowMovingDeviceType 
    {
        /// <summary>
        /// <para>Predefined generic types for a pump.</para>
        /// 
        /// </summary>
        public IfcPumpTypeEnum PredefinedType
        {
            get
            {
                // The string form must match an enum member name exactly; numeric strings and
                // other casings are not matched.
                object t = Attributes["PredefinedType"];
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcPumpTypeEnum), t))
                    {
                        return (IfcPumpTypeEnum)Enum.Parse(typeof(IfcPumpTypeEnum), (string)t);
                    }
                else if (t is IfcPumpTypeEnum)
                    {
                        return (IfcPumpTypeEnum)t;
                    }
            else
                return IfcPumpTypeEnum.CIRCULATOR;
            }
            set
            {
                SetAttribute<IfcPumpTypeEnum>("PredefinedType", (IfcPumpTypeEnum)value);
            }
        }
    }
}
