/*
 * Gives a linear structural action its length interpretation from Attributes. A defined member
 * name is parsed, a stored enum value passes through, and null or anything else reads as
 * PROJECTED_LENGTH.
 */
using System;

namespace Ifc.Base.IfcClasses {
	public class IfcStructuralLinearAction : IfcStructuralAction {

		public IfcProjectedOrTrueLengthEnum ProjectedOrTrue {
			get {
				object tempValue = Attributes["ProjectedOrTrue"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcProjectedOrTrueLengthEnum), tempValue)) {
					return (IfcProjectedOrTrueLengthEnum)Enum.Parse(typeof(IfcProjectedOrTrueLengthEnum), (string)tempValue);
				} else if (tempValue is IfcProjectedOrTrueLengthEnum) {
					return (IfcProjectedOrTrueLengthEnum)tempValue;
				} else {
					return IfcProjectedOrTrueLengthEnum.PROJECTED_LENGTH;
				}
			}
			set { SetAttribute("ProjectedOrTrue", value); }
		}
	}
} 
