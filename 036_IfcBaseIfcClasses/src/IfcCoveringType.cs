/*
 * Exposes a covering type's required PredefinedType through the inherited Attributes store.
 */
using Ifc.Base.IfcClasses;
using System;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCoveringType
    ///  SUBTYPE OF (IfcBuildingElementType);
    /// 	PredefinedType	 : IfcCoveringTypeEnum;
    /// END_ENTITY; -- IfcCoveringType
    /// </code>
    /// </summary>
    public class IfcCoveringType : IfcBuildingElementType {

        /// <summary>
        /// When the value is missing or not a defined name, the getter returns CEILING. By
        /// contrast, IfcCovering's optional PredefinedType returns null in that case.
        /// </summary>
        public IfcCoveringTypeEnum PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcCoveringTypeEnum), val)) { return (IfcCoveringTypeEnum)Enum.Parse(typeof(IfcCoveringTypeEnum), (string)val); } else if (val is IfcCoveringTypeEnum) { return (IfcCoveringTypeEnum)val; } else return IfcCoveringTypeEnum.CEILING;; } set { SetAttribute("PredefinedType", value); } }
	}
}
