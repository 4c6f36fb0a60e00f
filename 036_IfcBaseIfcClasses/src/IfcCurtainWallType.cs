/*
 * Exposes a curtain wall type's required PredefinedType through the inherited Attributes store.
 */
using Ifc.Base.IfcClasses;
using System;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurtainWallType
    ///  SUBTYPE OF (IfcBuildingElementType);
    /// 	PredefinedType	 : IfcCurtainWallTypeEnum;
    /// END_ENTITY; -- IfcCurtainWallType
    /// </code>
    /// </summary>
    public class IfcCurtainWallType : IfcBuildingElementType {

        /// <summary>
        /// A missing, empty or unrecognised value reads as USERDEFINED, so unset data can't be told
        /// apart from an explicit USERDEFINED.
        /// </summary>
        public IfcCurtainWallTypeEnum PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcCurtainWallTypeEnum), val)) { return (IfcCurtainWallTypeEnum)Enum.Parse(typeof(IfcCurtainWallTypeEnum), (string)val); } else if (val is IfcCurtainWallTypeEnum) { return (IfcCurtainWallTypeEnum)val; } else return IfcCurtainWallTypeEnum.USERDEFINED;; } set { SetAttribute("PredefinedType", value); } }
	}
}
