/*
 * Gives a space type its predefined kind from the inherited Attributes store: a non-empty string
 * naming a defined member is parsed, a stored enum value is returned as is, and anything else,
 * null included, yields USERDEFINED.
 */
using System;

namespace Ifc.Base.IfcClasses {
	public class IfcSpaceType : IfcSpatialStructureElementType {

		public IfcSpaceTypeEnum PredefinedType {
			get {
				object tempValue = Attributes["PredefinedType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcSpaceTypeEnum), tempValue)) {
					return (IfcSpaceTypeEnum)Enum.Parse(typeof(IfcSpaceTypeEnum), (string)tempValue);
				} else if (tempValue is IfcSpaceTypeEnum) {
					return (IfcSpaceTypeEnum)tempValue;
				} else {
					return IfcSpaceTypeEnum.USERDEFINED;
				}
			}
			set { SetAttribute("PredefinedType", value); }
		}
	}
} 
