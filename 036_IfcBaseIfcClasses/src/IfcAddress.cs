/*
 * Abstract base for addresses, with IfcPostalAddress and IfcTelecomAddress registered as known
 * data-contract types so a serializer can handle them through this type. Purpose, Description and
 * UserDefinedPurpose sit in the Attributes map. Two read-only inverse collections, OfPerson and
 * OfOrganization, are set only by LoadValues.
 */
using System.Runtime.Serialization;
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	[KnownType(typeof(IfcPostalAddress))]
	[KnownType(typeof(IfcTelecomAddress))] // Interface: IfcObjectReferenceSelect
	public abstract partial class IfcAddress : Instance, IfcObjectReferenceSelect
	{ // Attributes
		/// <summary>
		/// Unlike the non-nullable enum getters, this one returns null for a missing, empty or
		/// unrecognised value instead of a default member.
		/// </summary>
		public IfcAddressTypeEnum? Purpose {  get { object v = Attributes["Purpose"]; if(v is string && string.IsNullOrEmpty((string)v) == false && Enum.IsDefined(typeof(IfcAddressTypeEnum),v)) { return (IfcAddressTypeEnum)Enum.Parse(typeof(IfcAddressTypeEnum),(string)v); } else if( v is IfcAddressTypeEnum) { return (IfcAddressTypeEnum)v; } return null; } set { SetAttribute<IfcAddressTypeEnum?>("Purpose",value); } } 
		public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute<string>("Description",(string)value); } } 
		public IfcLabel UserDefinedPurpose { get { return (IfcLabel)(string)Attributes["UserDefinedPurpose"]; } set { SetAttribute<string>("UserDefinedPurpose",(string)value); } } 

		// Inverse Attributes
		private Aggregate<IfcPerson> invAggOfPerson; 
		public Aggregate<IfcPerson> OfPerson { get { if ( invAggOfPerson == null ) { return null; } return ObjectStore.Get<Aggregate<IfcPerson>>(invAggOfPerson); } }
		private Aggregate<IfcOrganization> invAggOfOrganization; 
		public Aggregate<IfcOrganization> OfOrganization { get { if ( invAggOfOrganization == null ) { return null; } return ObjectStore.Get<Aggregate<IfcOrganization>>(invAggOfOrganization); } }

		/// <summary>
		/// A null column leaves the matching field as it was, so that property keeps returning
		/// null.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			{ long? ag = row.Field<long?>("OfPerson"); if(ag.HasValue) { invAggOfPerson = ObjectStore.Get<Aggregate<IfcPerson>>((int)ag); } }
			{ long? ag = row.Field<long?>("OfOrganization"); if(ag.HasValue) { invAggOfOrganization = ObjectStore.Get<Aggregate<IfcOrganization>>((int)ag); } }
		}
	} // ENTITY
} // NAMESPACE
