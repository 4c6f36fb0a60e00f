/*
 * Abstract profile base storing a profile-type enum and a name in Attributes.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	
	using static IfcConstants;
	
	public abstract class IfcProfileDef : Instance
	{
		public IfcProfileTypeEnum ProfileType {
			get {
				var attr = Attributes["ProfileType"];
				// A stored string parses only when it exactly names a member, and an enum stored
				// by the setter is returned as is. Anything else, including null or "curve", reads
				// as CURVE.
				if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcProfileTypeEnum), attr)) {
					return (IfcProfileTypeEnum)Enum.Parse(typeof(IfcProfileTypeEnum), (string)attr);
				} else if (attr is IfcProfileTypeEnum) {
					return (IfcProfileTypeEnum)attr;
				}
				return IfcProfileTypeEnum.CURVE;
			}
			set
			{
				SetAttribute("ProfileType", value);
			}
		}
		
		public IfcLabel ProfileName {
			get {
				return (IfcLabel)((string)Attributes["ProfileName"]);
			}
			set
			{
				SetAttribute("ProfileName", (string)value);
			}
		}
	}
}
