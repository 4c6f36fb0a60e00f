/*
 * Gives a stair flight type its predefined kind from the inherited Attributes store. A defined
 * member name is parsed, a stored enum value passes through, and anything else returns STRAIGHT.
 */
using System;

namespace Ifc.Base.IfcClasses {
	public class IfcStairFlightType : IfcBuildingElementType {

		public IfcStairFlightTypeEnum PredefinedType {
			get {
				object tempValue = Attributes["PredefinedType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcStairFlightTypeEnum), tempValue)) {
					return (IfcStairFlightTypeEnum)Enum.Parse(typeof(IfcStairFlightTypeEnum), (string)tempValue);
				} else if (tempValue is IfcStairFlightTypeEnum) {
					return (IfcStairFlightTypeEnum)tempValue;
				} else {
					return IfcStairFlightTypeEnum.STRAIGHT;
				}
			}
			set { SetAttribute("PredefinedType", value); }
		}
	}
} 
