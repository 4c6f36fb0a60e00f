/*
 * Reads and writes a cable segment type's PredefinedType, with CABLESEGMENT as the fallback value.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCableSegmentType : IfcFlowSegmentType
    {
        public IfcCableSegmentTypeEnum PredefinedType
        {
            get
            {
                // A string is parsed only when it exactly names a member, and an enum value is
                // returned as stored. Null, empty, misspelled or other content yields
                // CABLESEGMENT.
                object v = Attributes["PredefinedType"];
                if (v is string && !string.IsNullOrEmpty((string)v) &&
                    Enum.IsDefined((typeof(IfcCableSegmentTypeEnum)), v))
                {
                    return (IfcCableSegmentTypeEnum)Enum.Parse(typeof(IfcCableSegmentTypeEnum), (string)v);
                }
                if (v is IfcCableSegmentTypeEnum)
                    return (IfcCableSegmentTypeEnum)v;

                return IfcCableSegmentTypeEnum.CABLESEGMENT;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
