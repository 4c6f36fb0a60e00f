/*
 * Adds a PredefinedType enum to IfcEnergyConversionDeviceType, stored in the inherited Attributes
 * map.
 */
using System.Runtime.Serialization;
using System;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcEnergyConversionDeviceType
	public partial class IfcAirToAirHeatRecoveryType : IfcEnergyConversionDeviceType // Entity
	{ // Attributes
		/// <summary>
		/// Parses a defined, non-empty name or returns a stored enum; for example an empty string
		/// stored here reads as FIXEDPLATECOUNTERFLOWEXCHANGER.
		/// </summary>
		public IfcAirToAirHeatRecoveryTypeEnum PredefinedType { get { object v = Attributes["PredefinedType"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcAirToAirHeatRecoveryTypeEnum),v)) { return (IfcAirToAirHeatRecoveryTypeEnum)Enum.Parse(typeof(IfcAirToAirHeatRecoveryTypeEnum),(string)v); } else if( v is IfcAirToAirHeatRecoveryTypeEnum) { return (IfcAirToAirHeatRecoveryTypeEnum)v; } else return IfcAirToAirHeatRecoveryTypeEnum.FIXEDPLATECOUNTERFLOWEXCHANGER; } set { SetAttribute<IfcAirToAirHeatRecoveryTypeEnum>("PredefinedType",value); } } 

	} // ENTITY
} // NAMESPACE
