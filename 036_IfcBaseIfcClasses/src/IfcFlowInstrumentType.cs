using System;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcFlowInstrumentTypeEnum = ENUMERATION OF(AMMETER, BURETTE, CURRENTMETER, DASHPOT, DISPLACEMENTTRANSDUCER, FLOWTRANSDUCER, FREQUENCYMETER, GASDETECTOR, HYGROMETER, MASSFLOWMETER, MULTIMETER, PHASEANGLEMETER, PITOTTUBE, POSITIONINDICATOR, POSITIONSWITCH, POTENTIALMETER, POWERFACTORMETER, POWERMETER, PRESSUREGAUGE, PRESSURETRANSDUCER, RATEMETER, SIGHTGLASS, SPEEDINDICATOR, SPEEDTRANSDUCER, TEMPERATURESENSOR, THERMOMETER, THERMOCOUPLE, USERDEFINED, WATTHOURMETER, VOLTMETER, VOLUMEMETER, NOTDEFINED);
	
	// ENTITY IfcFlowInstrumentType
	public class IfcFlowInstrumentType : IfcDistributionControlElementType
	{
		/// <summary>
		/// The getter falls back to a fixed member when the stored value is neither a defined name
		/// nor an enum value.
		/// </summary>
		public IfcFlowInstrumentTypeEnum PredefinedType
		{
			get	
			{
				object value = Attributes["PredefinedType"];
				// String names must match a member exactly, including case, for Enum.Parse to be
				// reached.
				if (value is string && !string.IsNullOrEmpty((string)value) && Enum.IsDefined(typeof(IfcFlowInstrumentTypeEnum), (string)value))
					return (IfcFlowInstrumentTypeEnum)Enum.Parse(typeof(IfcFlowInstrumentTypeEnum), (string)value);
				if(value is IfcFlowInstrumentTypeEnum)
					return (IfcFlowInstrumentTypeEnum)value;
				// Improper value set/imported into property, resulting in loss of original value
				// Both string and enum parsing methods failed
				return IfcFlowInstrumentTypeEnum.PRESSUREGAUGE;
			}
			set	
			{
				SetAttribute("PredefinedType",value);
			}
		}
	}
}
