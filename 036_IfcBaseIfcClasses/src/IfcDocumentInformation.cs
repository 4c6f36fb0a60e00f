using System;
using System.Linq;
using System.Reflection;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype Select: IfcDocumentSelect
	/// </summary>
	public class IfcDocumentInformation : Instance, IfcDocumentSelect
	{
		/// <summary>
		/// Instance attribute: DocumentId
		/// Identifier of the document to be used for library management purposes to distinctively identify the document. This identifier has to be determined by the user.
		/// </summary>
		public IfcIdentifier DocumentId
		{
			get
			{
				return ((IfcIdentifier)(System.String)(Attributes["DocumentId"]));
			}
			set
			{
				SetAttribute<System.String>("DocumentId",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: Name
		/// The name that is used to denote the document; it can also be used to name references to the document. The name may be the same as the DocumentId.
		/// </summary>
		public IfcLabel Name
		{
			get
			{
				return ((IfcLabel)(System.String)(Attributes["Name"]));
			}
			set
			{
				SetAttribute<System.String>("Name",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: Description
		/// A short content description of the document. It describes the context in which the document is used or provides free text describing the use of the document.
		/// </summary>
		public IfcText Description
		{
			get
			{
				return ((IfcText)(System.String)(Attributes["Description"]));
			}
			set
			{
				SetAttribute<System.String>("Description",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: Purpose
		/// The purpose of the document. This may be used to describe the correct interpretation of the document.  <br />
		/// </summary>
		public IfcText Purpose
		{
			get
			{
				return ((IfcText)(System.String)(Attributes["Purpose"]));
			}
			set
			{
				SetAttribute<System.String>("Purpose",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: IntendedUse
		/// The intended use of the document. This may be used to describe the business process the document is created for and used in.
		/// </summary>
		public IfcText IntendedUse
		{
			get
			{
				return ((IfcText)(System.String)(Attributes["IntendedUse"]));
			}
			set
			{
				SetAttribute<System.String>("IntendedUse",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: Scope
		/// The scope of the document. This field can be used to indicate whether the document covers the entire domain, or a specific domain, room, layer, etc.
		/// </summary>
		public IfcText Scope
		{
			get
			{
				return ((IfcText)(System.String)(Attributes["Scope"]));
			}
			set
			{
				SetAttribute<System.String>("Scope",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: Revision
		/// Generational mark of a document in a format as determined by the owner of the document (i.e. draft, issue, revision). Revisions enable distribution of sequential document updates.
		/// </summary>
		public IfcLabel Revision
		{
			get
			{
				return ((IfcLabel)(System.String)(Attributes["Revision"]));
			}
			set
			{
				SetAttribute<System.String>("Revision",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: DocumentOwner
		/// Reference to information about the ownership of the document.
		/// </summary>
		public object DocumentOwner
		{
			get
			{
				// Returned untyped as whatever the store holds; callers must test its type.
				return (Attributes["DocumentOwner"]);
			}
			set
			{
				SetAttribute<object>("DocumentOwner",value);
			}
		}
		
		/// <summary>
		/// Instance attribute: Confidentiality
		/// Degree of confidentiality of a document.
		/// </summary>
		public IfcDocumentConfidentialityEnum? Confidentiality
		{
			get
			{
				object val = Attributes["Confidentiality"];
				// Unset or unrecognised values read as null rather than a default member.
				if ((val is string)&&!string.IsNullOrEmpty((string)val)&&Enum.IsDefined(typeof(IfcDocumentConfidentialityEnum),val))
				    return ((IfcDocumentConfidentialityEnum)Enum.Parse(typeof(IfcDocumentConfidentialityEnum),(string)val));
				else if (val is IfcDocumentConfidentialityEnum) return (IfcDocumentConfidentialityEnum)val;
				else return null;
			}
			set
			{
				SetAttribute<IfcDocumentConfidentialityEnum?>("Confidentiality",value);
			}
		}
		
		/// <summary>
		/// Instance attribute: Status
		/// Status of the document at the moment of its release.
		/// </summary>
		public IfcDocumentStatusEnum? Status
		{
			get
			{
				object val = Attributes["Status"];
				if ((val is string)&&!string.IsNullOrEmpty((string)val)&&Enum.IsDefined(typeof(IfcDocumentStatusEnum),val))
				    return ((IfcDocumentStatusEnum)Enum.Parse(typeof(IfcDocumentStatusEnum),(string)val));
				else if (val is IfcDocumentStatusEnum) return (IfcDocumentStatusEnum)val;
				else return null;
			}
			set
			{
				SetAttribute<IfcDocumentStatusEnum?>("Status",value);
			}
		}
		
		private Aggregate<IfcDocumentReference> aggDocumentReferences = null;
		/// <summary>
		/// Instance attribute: DocumentReferences
		/// A set of references that provide links to this document.
		/// </summary>
		public Aggregate<IfcDocumentReference> DocumentReferences
		{
			get
			{
				if (aggDocumentReferences == null) return null; else
				return ObjectStore.Get<Aggregate<IfcDocumentReference>>(aggDocumentReferences);
			}
			set
			{
				// The store is written before the cached aggregate, so a failed store call keeps
				// the previous value.
				ObjectStore.SetAggregateAttribute<IfcDocumentReference>(this,"DocumentReferences",value);
				aggDocumentReferences = value;
			}
		}
		
		/// <summary>
		/// Elements are untyped objects, so no element type is enforced here.
		/// </summary>
		private Aggregate<Object> aggEditors = null;
		/// <summary>
		/// Instance attribute: Editors
		/// Each person who has modified the document, listed with the most recent editor first.
		/// </summary>
		public Aggregate<Object> Editors
		{
			get
			{
				if (aggEditors == null) return null; else
				return ObjectStore.Get<Aggregate<Object>>(aggEditors);
			}
			set
			{
				ObjectStore.SetAggregateAttribute<Object>(this,"Editors",value);
				aggEditors = value;
			}
		}
		
		/// <summary>
		/// Unlike the id-based references in other classes, these fields cache the entity itself
		/// and re-fetch it through the store on every read.
		/// </summary>
		private IfcDateAndTime refCreationTime = null;
		/// <summary>
		/// Instance attribute: CreationTime
		/// Creation - date and time of the document for the first time stored by the owner of this document. Time zone and daylight-saving-time information is optional.
		/// </summary>
		public IfcDateAndTime CreationTime
		{
			get
			{
				if (refCreationTime == null) return null; else
				return ObjectStore.Get<IfcDateAndTime>(refCreationTime);
			}
			set
			{
				// The id returned by the store is ignored here; the passed entity is cached
				// directly.
				ObjectStore.SetInstanceAttribute<IfcDateAndTime>(this,"CreationTime",value);
				refCreationTime = value;
			}
		}
		
		private IfcDateAndTime refLastRevisionTime = null;
		/// <summary>
		/// Instance attribute: LastRevisionTime
		/// Revision - date and time of the most recent revision of the document.  Time zone and daylight-saving-time information is optional.
		/// </summary>
		public IfcDateAndTime LastRevisionTime
		{
			get
			{
				if (refLastRevisionTime == null) return null; else
				return ObjectStore.Get<IfcDateAndTime>(refLastRevisionTime);
			}
			set
			{
				ObjectStore.SetInstanceAttribute<IfcDateAndTime>(this,"LastRevisionTime",value);
				refLastRevisionTime = value;
			}
		}
		
		private IfcDocumentElectronicFormat refElectronicFormat = null;
		/// <summary>
		/// Instance attribute: ElectronicFormat
		/// Electronic format of the document (e.g. audio, MS-Word, PDF, IFC, etc) this document is published to.
		/// </summary>
		public IfcDocumentElectronicFormat ElectronicFormat
		{
			get
			{
				if (refElectronicFormat == null) return null; else
				return ObjectStore.Get<IfcDocumentElectronicFormat>(refElectronicFormat);
			}
			set
			{
				ObjectStore.SetInstanceAttribute<IfcDocumentElectronicFormat>(this,"ElectronicFormat",value);
				refElectronicFormat = value;
			}
		}
		
		private IfcCalendarDate refValidFrom = null;
		/// <summary>
		/// Instance attribute: ValidFrom
		/// Date from which this document is valid.
		/// </summary>
		public IfcCalendarDate ValidFrom
		{
			get
			{
				if (refValidFrom == null) return null; else
				return ObjectStore.Get<IfcCalendarDate>(refValidFrom);
			}
			set
			{
				ObjectStore.SetInstanceAttribute<IfcCalendarDate>(this,"ValidFrom",value);
				refValidFrom = value;
			}
		}
		
		private IfcCalendarDate refValidUntil = null;
		/// <summary>
		/// Instance attribute: ValidUntil
		/// Date until which this document is valid.
		/// </summary>
		public IfcCalendarDate ValidUntil
		{
			get
			{
				if (refValidUntil == null) return null; else
				return ObjectStore.Get<IfcCalendarDate>(refValidUntil);
			}
			set
			{
				ObjectStore.SetInstanceAttribute<IfcCalendarDate>(this,"ValidUntil",value);
				refValidUntil = value;
			}
		}
		
		/// <summary>
		/// Inverse attribute: IsPointedTo
		/// A set of references that provide links to a different document.
		/// </summary>
		private Aggregate<IfcDocumentInformationRelationship> invAggIsPointedTo = null;
		public Aggregate<IfcDocumentInformationRelationship> IsPointedTo
		{
			get
			{
				if (invAggIsPointedTo == null) return null; else
				return ObjectStore.Get<Aggregate<IfcDocumentInformationRelationship>>(invAggIsPointedTo);
			}
		}
		
		/// <summary>
		/// Inverse attribute: IsPointer
		/// A set of references that provide links to a different document.
		/// </summary>
		private Aggregate<IfcDocumentInformationRelationship> invAggIsPointer = null;
		public Aggregate<IfcDocumentInformationRelationship> IsPointer
		{
			get
			{
				if (invAggIsPointer == null) return null; else
				return ObjectStore.Get<Aggregate<IfcDocumentInformationRelationship>>(invAggIsPointer);
			}
		}
		/// <summary>
		/// This class does not call the base loader. Each column is read as a nullable id, narrowed
		/// to int, and resolved through the store; a null column leaves the field null. The
		/// inverses IsPointedTo and IsPointer are set only here, since they have no setters.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			Int64? DocumentReferencesValue = row.Field<Int64?>("DocumentReferences");
			if (DocumentReferencesValue != null)
				aggDocumentReferences = ObjectStore.Get<Aggregate<IfcDocumentReference>>((long)(int)DocumentReferencesValue,false,null);
			Int64? EditorsValue = row.Field<Int64?>("Editors");
			if (EditorsValue != null)
				aggEditors = ObjectStore.Get<Aggregate<Object>>((long)(int)EditorsValue,false,null);
			Int64? refCreationTimeValue = row.Field<Int64?>("CreationTime");
			if (refCreationTimeValue != null)
				refCreationTime = ObjectStore.Get<IfcDateAndTime>((long)(int)refCreationTimeValue,false,null);
			Int64? refLastRevisionTimeValue = row.Field<Int64?>("LastRevisionTime");
			if (refLastRevisionTimeValue != null)
				refLastRevisionTime = ObjectStore.Get<IfcDateAndTime>((long)(int)refLastRevisionTimeValue,false,null);
			Int64? refElectronicFormatValue = row.Field<Int64?>("ElectronicFormat");
			if (refElectronicFormatValue != null)
				refElectronicFormat = ObjectStore.Get<IfcDocumentElectronicFormat>((long)(int)refElectronicFormatValue,false,null);
			Int64? refValidFromValue = row.Field<Int64?>("ValidFrom");
			if (refValidFromValue != null)
				refValidFrom = ObjectStore.Get<IfcCalendarDate>((long)(int)refValidFromValue,false,null);
			Int64? refValidUntilValue = row.Field<Int64?>("ValidUntil");
			if (refValidUntilValue != null)
				refValidUntil = ObjectStore.Get<IfcCalendarDate>((long)(int)refValidUntilValue,false,null);
			Int64? invAggIsPointedToValue = row.Field<Int64?>("IsPointedTo");
			if (invAggIsPointedToValue != null)
				invAggIsPointedTo = ObjectStore.Get<Aggregate<IfcDocumentInformationRelationship>>((long)(int)invAggIsPointedToValue,false,null);
			Int64? invAggIsPointerValue = row.Field<Int64?>("IsPointer");
			if (invAggIsPointerValue != null)
				invAggIsPointer = ObjectStore.Get<Aggregate<IfcDocumentInformationRelationship>>((long)(int)invAggIsPointerValue,false,null);
		}
	}
}
