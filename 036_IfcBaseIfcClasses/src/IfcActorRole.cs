/*
 * Describes a role through an enum plus free-text UserDefinedRole and Description, all kept in the
 * Attributes map with no object references.
 */
using System.Runtime.Serialization;
using System;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] 
	public partial class IfcActorRole : Instance
	{ // Attributes
		/// <summary>
		/// Returns a stored enum as it is, or parses a non-empty string that names a defined member
		/// (Enum.IsDefined compares case-sensitively); anything else, null included, reads as
		/// SUPPLIER, so an unset role and an explicit SUPPLIER look the same.
		/// </summary>
		public IfcRoleEnum Role {  get { object v = Attributes["Role"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcRoleEnum),v)) { return (IfcRoleEnum)Enum.Parse(typeof(IfcRoleEnum),(string)v); } else if( v is IfcRoleEnum) { return (IfcRoleEnum)v; } else return IfcRoleEnum.SUPPLIER; } set { SetAttribute<IfcRoleEnum>("Role",value); } } 
		public IfcLabel UserDefinedRole { get { return (IfcLabel)(string)Attributes["UserDefinedRole"]; } set { SetAttribute<string>("UserDefinedRole",(string)value); } } 
		public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute<string>("Description",(string)value); } } 
	} // ENTITY
} // NAMESPACE
