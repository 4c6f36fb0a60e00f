/*
 * Adds a PredefinedType enum to IfcDistributionControlElementType, held in the Attributes map.
 */
using System.Runtime.Serialization;
using System;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcDistributionControlElementType
	public partial class IfcAlarmType : IfcDistributionControlElementType // Entity
	{ // Attributes
		/// <summary>
		/// A stored enum or a defined name string is returned; null, empty or unknown text reads as
		/// BELL.
		/// </summary>
		public IfcAlarmTypeEnum PredefinedType { get { object v = Attributes["PredefinedType"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcAlarmTypeEnum),v)) { return (IfcAlarmTypeEnum)Enum.Parse(typeof(IfcAlarmTypeEnum),(string)v); } else if( v is IfcAlarmTypeEnum) { return (IfcAlarmTypeEnum)v; } else return IfcAlarmTypeEnum.BELL; } set { SetAttribute<IfcAlarmTypeEnum>("PredefinedType",value); } } 

	} // ENTITY
} // NAMESPACE
