using System;
using System.Linq;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Define the relationship between the referenced document and the referencing document. Establishes hierarchical relationships, sets of associated documents, specifies the original source of a document, or to describe other relationships as described by the document type value. <br />&nbsp;<blockquote><br />NOTE&nbsp; 1   Only one document may share a reference to a common source document in order to avoid cyclical paths. <br />&nbsp;<br />You must be sure to indicate the direction of the path when the ‘related importance’ is relevant. For example, SOURCE indicates that the source of the related document is the referenced document, whereas TARGET indicates that the related document is to be the target of the reference document.<br />&nbsp;<br />NOTE&nbsp; 2   Be careful to name all related documents the same as the documentID for documents that are of common importance and relate.</blockquote>
	/// </summary>
	public class IfcDocumentInformationRelationship : Instance
	{
		/// <summary>
		/// Instance attribute: RelationshipType
		/// Indicates type of relationship between documents.
		/// </summary>
		public IfcLabel RelationshipType
		{
			get
			{
				return ((IfcLabel)(System.String)(Attributes["RelationshipType"]));
			}
			set
			{
				SetAttribute<System.String>("RelationshipType",(System.String)value);
			}
		}
		
		private IfcDocumentInformation refRelatingDocument = null;
		/// <summary>
		/// Instance attribute: RelatingDocument
		/// The document from which the relationship to another document is structured.
		/// </summary>
		public IfcDocumentInformation RelatingDocument
		{
			get
			{
				// The cached entity is passed back through the store, so reads go through the
				// store rather than the field alone.
				if (refRelatingDocument == null) return null; else
				return ObjectStore.Get<IfcDocumentInformation>(refRelatingDocument);
			}
			set
			{
				// Store first, then field, as with the other setters.
				ObjectStore.SetInstanceAttribute<IfcDocumentInformation>(this,"RelatingDocument",value);
				refRelatingDocument = value;
			}
		}
		
		private Aggregate<IfcDocumentInformation> aggRelatedDocuments = null;
		/// <summary>
		/// Instance attribute: RelatedDocuments
		/// The document(s) that are related to the relating document. The domain of the related document is defined by the value of the document type in the RelationshipType.
		/// </summary>
		public Aggregate<IfcDocumentInformation> RelatedDocuments
		{
			get
			{
				if (aggRelatedDocuments == null) return null; else
				return ObjectStore.Get<Aggregate<IfcDocumentInformation>>(aggRelatedDocuments);
			}
			set
			{
				ObjectStore.SetAggregateAttribute<IfcDocumentInformation>(this,"RelatedDocuments",value);
				aggRelatedDocuments = value;
			}
		}
		/// <summary>
		/// No base loader call; both the relating document and related documents are resolved by id
		/// narrowed to int, and null columns leave them unset.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			Int64? refRelatingDocumentValue = row.Field<Int64?>("RelatingDocument");
			if (refRelatingDocumentValue != null)
				refRelatingDocument = ObjectStore.Get<IfcDocumentInformation>((long)(int)refRelatingDocumentValue,false,null);
			Int64? RelatedDocumentsValue = row.Field<Int64?>("RelatedDocuments");
			// A null column leaves RelatedDocuments null rather than empty.
			if (RelatedDocumentsValue != null)
				aggRelatedDocuments = ObjectStore.Get<Aggregate<IfcDocumentInformation>>((long)(int)RelatedDocumentsValue,false,null);
		}
	}
}
