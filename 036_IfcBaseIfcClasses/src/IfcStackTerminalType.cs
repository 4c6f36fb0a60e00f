/*
 * Gives a stack terminal type its predefined kind from the inherited Attributes store. A defined
 * member name or a stored enum value is returned, and null or anything else reads as BIRDCAGE.
 */
using System;

namespace Ifc.Base.IfcClasses {
	public class IfcStackTerminalType : IfcFlowTerminalType {

		public IfcStackTerminalTypeEnum PredefinedType {
			get {
				object tempValue = Attributes["PredefinedType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcStackTerminalTypeEnum), tempValue)) {
					return (IfcStackTerminalTypeEnum)Enum.Parse(typeof(IfcStackTerminalTypeEnum), (string)tempValue);
				} else if (tempValue is IfcStackTerminalTypeEnum) {
					return (IfcStackTerminalTypeEnum)tempValue;
				} else {
					return IfcStackTerminalTypeEnum.BIRDCAGE;
				}
			}
			set { SetAttribute("PredefinedType", value); }
		}
	}
} 
