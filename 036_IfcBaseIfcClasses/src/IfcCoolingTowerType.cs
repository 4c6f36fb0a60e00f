/*
 * Gives a cooling tower type entity a typed PredefinedType property that is backed by the
 * inherited Attributes store and written through SetAttribute.
 */
using Ifc.Base.IfcClasses;
using System;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCoolingTowerType
    ///  SUBTYPE OF (IfcEnergyConversionDeviceType);
    /// 	PredefinedType	 : IfcCoolingTowerTypeEnum;
    /// END_ENTITY; -- IfcCoolingTowerType
    /// </code>
    /// </summary>
    public class IfcCoolingTowerType : IfcEnergyConversionDeviceType {

        /// <summary>
        /// The getter tries three cases in order. A non-empty string that exactly matches a member
        /// name is parsed; the match is case-sensitive, so "naturaldraft" misses. A value already
        /// boxed as the enum is returned unchanged. Anything else, including null, an empty string
        /// or an unknown name, yields NATURALDRAFT.
        /// </summary>
        public IfcCoolingTowerTypeEnum PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcCoolingTowerTypeEnum), val)) { return (IfcCoolingTowerTypeEnum)Enum.Parse(typeof(IfcCoolingTowerTypeEnum), (string)val); } else if (val is IfcCoolingTowerTypeEnum) { return (IfcCoolingTowerTypeEnum)val; } else return IfcCoolingTowerTypeEnum.NATURALDRAFT;; } set { SetAttribute("PredefinedType", value); } }
	}
}
