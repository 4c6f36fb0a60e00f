/*
 * Adds a PredefinedType enum to IfcFlowControllerType, kept in the inherited Attributes map.
 */
using System.Runtime.Serialization;
using System;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcFlowControllerType
	public partial class IfcAirTerminalBoxType : IfcFlowControllerType // Entity
	{ // Attributes
		/// <summary>
		/// Reads a stored enum directly or parses a non-empty string that names a defined member;
		/// any other value, null included, reads as CONSTANTFLOW.
		/// </summary>
		public IfcAirTerminalBoxTypeEnum PredefinedType { get { object v = Attributes["PredefinedType"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcAirTerminalBoxTypeEnum),v)) { return (IfcAirTerminalBoxTypeEnum)Enum.Parse(typeof(IfcAirTerminalBoxTypeEnum),(string)v); } else if( v is IfcAirTerminalBoxTypeEnum) { return (IfcAirTerminalBoxTypeEnum)v; } else return IfcAirTerminalBoxTypeEnum.CONSTANTFLOW; } set { SetAttribute<IfcAirTerminalBoxTypeEnum>("PredefinedType",value); } } 

	} // ENTITY
} // NAMESPACE
