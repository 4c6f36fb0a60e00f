/*
 * Gives a column type a PredefinedType from the attribute table, and returns COLUMN when nothing
 * usable is stored.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcColumnType : IfcBuildingElementType
    {
        public IfcColumnTypeEnum PredefinedType
        {
            get
            {
                // The string branch needs an exact, case-sensitive member name, and a stored enum
                // is returned as is. Null, empty or unknown values all fall through to COLUMN.
                object v = Attributes["PredefinedType"];
                if (v is string && !string.IsNullOrEmpty((string)v) &&
                    Enum.IsDefined((typeof(IfcColumnTypeEnum)), v))
                {
                    return (IfcColumnTypeEnum)Enum.Parse(typeof(IfcColumnTypeEnum), (string)v);
                }
                if (v is IfcColumnTypeEnum)
                    return (IfcColumnTypeEnum)v;

                return IfcColumnTypeEnum.COLUMN;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
