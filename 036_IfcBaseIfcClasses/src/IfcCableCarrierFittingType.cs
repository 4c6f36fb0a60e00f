/*
 * Gives a cable carrier fitting type a PredefinedType taken from the attribute table, with BEND
 * returned when nothing usable is stored.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCableCarrierFittingType : IfcFlowFittingType
    {
        public IfcCableCarrierFittingTypeEnum PredefinedType
        {
            get
            {
                // A case-sensitive name match is parsed, and an enum value is returned unchanged.
                // Null, an empty string, an unknown name or any other type gives BEND.
                object v = Attributes["PredefinedType"];
                if (v is string && !string.IsNullOrEmpty((string)v) &&
                    Enum.IsDefined((typeof(IfcCableCarrierFittingTypeEnum)), v))
                {
                    return (IfcCableCarrierFittingTypeEnum)Enum.Parse(typeof(IfcCableCarrierFittingTypeEnum), (string)v);
                }
                if (v is IfcCableCarrierFittingTypeEnum)
                    return (IfcCableCarrierFittingTypeEnum)v;

                return IfcCableCarrierFittingTypeEnum.BEND;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
