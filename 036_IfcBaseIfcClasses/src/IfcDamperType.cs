/*
 * Exposes a damper type's required PredefinedType through the inherited Attributes store.
 */
using Ifc.Base.IfcClasses;
using System;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcDamperType
    ///  SUBTYPE OF (IfcFlowControllerType);
    /// 	PredefinedType	 : IfcDamperTypeEnum;
    /// END_ENTITY; -- IfcDamperType
    /// </code>
    /// </summary>
    public class IfcDamperType : IfcFlowControllerType {

        /// <summary>
        /// An enum value is returned as stored, and a string is parsed only when it exactly matches
        /// a defined name. Anything else returns CONTROLDAMPER.
        /// </summary>
        public IfcDamperTypeEnum PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcDamperTypeEnum), val)) { return (IfcDamperTypeEnum)Enum.Parse(typeof(IfcDamperTypeEnum), (string)val); } else if (val is IfcDamperTypeEnum) { return (IfcDamperTypeEnum)val; } else return IfcDamperTypeEnum.CONTROLDAMPER;; } set { SetAttribute("PredefinedType", value); } }
	}
}
