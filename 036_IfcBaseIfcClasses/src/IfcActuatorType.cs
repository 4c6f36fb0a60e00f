/*
 * Adds to IfcDistributionControlElementType a PredefinedType enum kept in the inherited Attributes
 * map.
 */
using System.Runtime.Serialization;
using System;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcDistributionControlElementType
	public partial class IfcActuatorType : IfcDistributionControlElementType // Entity
	{ // Attributes
		/// <summary>
		/// A stored enum is returned as is and a defined, non-empty name string is parsed; null,
		/// empty or unknown text falls back to ELECTRICACTUATOR.
		/// </summary>
		public IfcActuatorTypeEnum PredefinedType { get { object v = Attributes["PredefinedType"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcActuatorTypeEnum),v)) { return (IfcActuatorTypeEnum)Enum.Parse(typeof(IfcActuatorTypeEnum),(string)v); } else if( v is IfcActuatorTypeEnum) { return (IfcActuatorTypeEnum)v; } else return IfcActuatorTypeEnum.ELECTRICACTUATOR; } set { SetAttribute<IfcActuatorTypeEnum>("PredefinedType",value); } } 

	} // ENTITY
} // NAMESPACE
