/*
 * Gives a coil type a PredefinedType from the attribute table, with DXCOOLINGCOIL as the fallback.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCoilType : IfcEnergyConversionDeviceType
    {
        public IfcCoilTypeEnum PredefinedType
        {
            get
            {
                // An exact member-name string is parsed, and an enum value passes through.
                // Anything else, including null or a differently cased name, yields DXCOOLINGCOIL.
                object v = Attributes["PredefinedType"];
                if (v is string && !string.IsNullOrEmpty((string)v) &&
                    Enum.IsDefined((typeof(IfcCoilTypeEnum)), v))
                {
                    return (IfcCoilTypeEnum)Enum.Parse(typeof(IfcCoilTypeEnum), (string)v);
                }
                if (v is IfcCoilTypeEnum)
                    return (IfcCoilTypeEnum)v;

                return IfcCoilTypeEnum.DXCOOLINGCOIL;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
