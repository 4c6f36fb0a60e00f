/*
 * Adds a PredefinedType enum to IfcFlowTerminalType, kept in the inherited Attributes map.
 */
using System.Runtime.Serialization;
using System;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcFlowTerminalType
	public partial class IfcAirTerminalType : IfcFlowTerminalType // Entity
	{ // Attributes
		/// <summary>
		/// A stored enum is returned unchanged and a defined name string is parsed; null, empty or
		/// unknown text reads as GRILLE.
		/// </summary>
		public IfcAirTerminalTypeEnum PredefinedType { get { object v = Attributes["PredefinedType"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcAirTerminalTypeEnum),v)) { return (IfcAirTerminalTypeEnum)Enum.Parse(typeof(IfcAirTerminalTypeEnum),(string)v); } else if( v is IfcAirTerminalTypeEnum) { return (IfcAirTerminalTypeEnum)v; } else return IfcAirTerminalTypeEnum.GRILLE; } set { SetAttribute<IfcAirTerminalTypeEnum>("PredefinedType",value); } } 

	} // ENTITY
} // NAMESPACE
