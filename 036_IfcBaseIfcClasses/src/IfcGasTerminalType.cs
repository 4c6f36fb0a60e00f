using System;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcGasTerminalTypeEnum = ENUMERATION OF(GASAPPLIANCE, GASBOOSTER, GASBURNER, GASFIREPLACEINSERT, GASFLUEFLAP, GASTERMINAL, USERDEFINED, NOTDEFINED);
	
	// ENTITY IfcGasTerminalType
	public class IfcGasTerminalType : IfcFlowTerminalType
	{
		/// <summary>
		/// A string name is tried first, then a stored enum value.
		/// </summary>
		public IfcGasTerminalTypeEnum PredefinedType
		{
			get	
			{
				object value = Attributes["PredefinedType"];
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcGasTerminalTypeEnum), (string)value))
					return (IfcGasTerminalTypeEnum)Enum.Parse(typeof(IfcGasTerminalTypeEnum), (string)value);
				if(value is IfcGasTerminalTypeEnum)
					return (IfcGasTerminalTypeEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcGasTerminalTypeEnum.GASAPPLIANCE;
			}
			set	
			{
				SetAttribute("PredefinedType",value);
			}
		}
	}
}
