/*
 * Gives a structural curve member its predefined kind from Attributes. A defined member name is
 * parsed, a stored enum value is returned as is, and null or anything else yields
 * RIGID_JOINED_MEMBER.
 */
using System;

namespace Ifc.Base.IfcClasses {
	public class IfcStructuralCurveMember : IfcStructuralMember {

		public IfcStructuralCurveTypeEnum PredefinedType {
			get {
				object tempValue = Attributes["PredefinedType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcStructuralCurveTypeEnum), tempValue)) {
					return (IfcStructuralCurveTypeEnum)Enum.Parse(typeof(IfcStructuralCurveTypeEnum), (string)tempValue);
				} else if (tempValue is IfcStructuralCurveTypeEnum) {
					return (IfcStructuralCurveTypeEnum)tempValue;
				} else {
					return IfcStructuralCurveTypeEnum.RIGID_JOINED_MEMBER;
				}
			}
			set { SetAttribute("PredefinedType", value); }
		}
	}
} 
