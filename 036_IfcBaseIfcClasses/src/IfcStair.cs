/*
 * Gives a stair its shape type from the inherited Attributes store. A matching member name or enum
 * value is returned, and anything else falls back to STRAIGHT_RUN_STAIR.
 */
using System;

namespace Ifc.Base.IfcClasses {
	public class IfcStair : IfcBuildingElement {

		public IfcStairTypeEnum ShapeType {
			get {
				object tempValue = Attributes["ShapeType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcStairTypeEnum), tempValue)) {
					return (IfcStairTypeEnum)Enum.Parse(typeof(IfcStairTypeEnum), (string)tempValue);
				} else if (tempValue is IfcStairTypeEnum) {
					return (IfcStairTypeEnum)tempValue;
				} else {
					return IfcStairTypeEnum.STRAIGHT_RUN_STAIR;
				}
			}
			set { SetAttribute("ShapeType", value); }
		}
	}
} 
