/*
 * Gives the proxy type a PredefinedType that never comes back empty, with USERDEFINED as the
 * fallback.
 */
using System;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcBuildingElementProxyType : IfcBuildingElementType
    {
        public IfcBuildingElementProxyTypeEnum PredefinedType
        {
            get
            {
                // A stored string is parsed only if it exactly matches a member name, and a stored
                // enum value passes through. Null, an unknown name such as "Custom" or any other
                // type all fall back to USERDEFINED.
                object v = Attributes["PredefinedType"];
                if (v is string && !string.IsNullOrEmpty((string)v) &&
                    Enum.IsDefined((typeof(IfcBuildingElementProxyTypeEnum)), v))
                {
                    return (IfcBuildingElementProxyTypeEnum)Enum.Parse(typeof(IfcBuildingElementProxyTypeEnum), (string)v);
                }
                if (v is IfcBuildingElementProxyTypeEnum)
                    return (IfcBuildingElementProxyTypeEnum)v;

                return IfcBuildingElementProxyTypeEnum.USERDEFINED;
            }
            set { SetAttribute("PredefinedType", value); }
        }
    }
}
