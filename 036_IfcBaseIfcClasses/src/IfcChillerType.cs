/*
 * Gives a chiller type a PredefinedType read from the attribute table, with AIRCOOLED as the
 * fallback.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcChillerType : IfcEnergyConversionDeviceType
    {
        public IfcChillerTypeEnum PredefinedType
        {
            get
            {
                // Only an exact, case-sensitive member name is parsed, and a stored enum value is
                // returned directly. Null, an empty string or any other content returns AIRCOOLED.
                object v = Attributes["PredefinedType"];
                if (v is string && !string.IsNullOrEmpty((string)v) &&
                    Enum.IsDefined((typeof(IfcChillerTypeEnum)), v))
                {
                    return (IfcChillerTypeEnum)Enum.Parse(typeof(IfcChillerTypeEnum), (string)v);
                }
                if (v is IfcChillerTypeEnum)
                    return (IfcChillerTypeEnum)v;

                return IfcChillerTypeEnum.AIRCOOLED;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
