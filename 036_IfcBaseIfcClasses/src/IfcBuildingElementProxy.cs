/*
 * Reads and writes an optional composition type kept in the attribute table, and turns unknown
 * content into null instead of failing.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcBuildingElementProxy : IfcBuildingElement
    {
        public IfcElementCompositionEnum? CompositionType
        {
            get
            {
                // The stored value may be a member name or an enum value. A string counts only
                // when Enum.IsDefined finds an exact, case-sensitive name, so "element" or an
                // empty string, like null, yields null.
                object v = Attributes["CompositionType"];
                if (v is string && !string.IsNullOrEmpty((string)v) && 
                    Enum.IsDefined((typeof(IfcElementCompositionEnum)), v))
                {
                    return (IfcElementCompositionEnum)Enum.Parse(typeof(IfcElementCompositionEnum), (string)v);
                }
                if (v is IfcElementCompositionEnum)
                    return (IfcElementCompositionEnum)v;
                
                return (IfcElementCompositionEnum?)null;
            }
            set { SetAttribute("CompositionType", value); }
        }
    }
}
