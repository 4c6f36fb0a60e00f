using System;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcFireSuppressionTerminalTypeEnum = ENUMERATION OF(BREECHINGINLET, FIREHYDRANT, HOSEREEL, SPRINKLER, SPRINKLERDEFLECTOR, USERDEFINED, NOTDEFINED);
	
	// ENTITY IfcFireSuppressionTerminalType
	public class IfcFireSuppressionTerminalType : IfcFlowTerminalType
	{
		/// <summary>
		/// Tries a string name first, then a stored enum value, and otherwise falls back to a fixed
		/// default.
		/// </summary>
		public IfcFireSuppressionTerminalTypeEnum PredefinedType
		{
			get	
			{
				object value = Attributes["PredefinedType"];
				// The empty check avoids Enum.IsDefined rejecting an empty string; a name is
				// accepted only when its case matches exactly.
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcFireSuppressionTerminalTypeEnum), (string)value))
					return (IfcFireSuppressionTerminalTypeEnum)Enum.Parse(typeof(IfcFireSuppressionTerminalTypeEnum), (string)value);
				if(value is IfcFireSuppressionTerminalTypeEnum)
					return (IfcFireSuppressionTerminalTypeEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcFireSuppressionTerminalTypeEnum.BREECHINGINLET;
			}
			set	
			{
				SetAttribute("PredefinedType",value);
			}
		}
	}
}
