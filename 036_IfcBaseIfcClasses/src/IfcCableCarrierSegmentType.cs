/*
 * Reads and writes a cable carrier segment type's PredefinedType, which the getter never returns
 * as null.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCableCarrierSegmentType : IfcFlowSegmentType
    {
        public IfcCableCarrierSegmentTypeEnum PredefinedType
        {
            get
            {
                // The string branch runs only for an exact member name, and a stored enum is
                // returned directly. Every other case, null included, falls back to
                // CABLELADDERSEGMENT, so a lowercase name also gives that default.
                object v = Attributes["PredefinedType"];
                if (v is string && !string.IsNullOrEmpty((string)v) &&
                    Enum.IsDefined((typeof(IfcCableCarrierSegmentTypeEnum)), v))
                {
                    return (IfcCableCarrierSegmentTypeEnum)Enum.Parse(typeof(IfcCableCarrierSegmentTypeEnum), (string)v);
                }
                if (v is IfcCableCarrierSegmentTypeEnum)
                    return (IfcCableCarrierSegmentTypeEnum)v;

                return IfcCableCarrierSegmentTypeEnum.CABLELADDERSEGMENT;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
