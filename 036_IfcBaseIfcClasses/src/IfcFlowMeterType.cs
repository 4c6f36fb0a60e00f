using System;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcFlowMeterTypeEnum = ENUMERATION OF(ELECTRICMETER, ENERGYMETER, FLOWMETER, GASMETER, OILMETER, WATERMETER, USERDEFINED, NOTDEFINED);
	
	// ENTITY IfcFlowMeterType
	public class IfcFlowMeterType : IfcFlowControllerType
	{
		/// <summary>
		/// Accepts a defined member name or an enum value; anything else reads as the default.
		/// </summary>
		public IfcFlowMeterTypeEnum PredefinedType
		{
			get	
			{
				object value = Attributes["PredefinedType"];
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcFlowMeterTypeEnum), (string)value))
					return (IfcFlowMeterTypeEnum)Enum.Parse(typeof(IfcFlowMeterTypeEnum), (string)value);
				if(value is IfcFlowMeterTypeEnum)
					return (IfcFlowMeterTypeEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcFlowMeterTypeEnum.ELECTRICMETER;
			}
			set	
			{
				SetAttribute("PredefinedType",value);
			}
		}
	}
}
