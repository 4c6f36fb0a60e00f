/*
 * Approval record whose six text values live in the Attributes map, with ApprovalDateTime kept as
 * an untyped object. It has no settable references. Its three inverse collections, Actors,
 * IsRelatedWith and Relates, have only getters and are filled only by LoadValues.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	public partial class IfcApproval : Instance
	{ // Attributes
		public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute<string>("Description",(string)value); } } 
		/// <summary>
		/// Returned exactly as stored, with no conversion; its type depends on what was put under
		/// this key.
		/// </summary>
		public object ApprovalDateTime { get { return Attributes["ApprovalDateTime"]; } set { SetAttribute<object>("ApprovalDateTime",value); } } 
		public IfcLabel ApprovalStatus { get { return (IfcLabel)(string)Attributes["ApprovalStatus"]; } set { SetAttribute<string>("ApprovalStatus",(string)value); } } 
		public IfcLabel ApprovalLevel { get { return (IfcLabel)(string)Attributes["ApprovalLevel"]; } set { SetAttribute<string>("ApprovalLevel",(string)value); } } 
		public IfcText ApprovalQualifier { get { return (IfcText)(string)Attributes["ApprovalQualifier"]; } set { SetAttribute<string>("ApprovalQualifier",(string)value); } } 
		public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute<string>("Name",(string)value); } } 
		/// <summary>
		/// The string cast throws InvalidCastException if something other than a string was stored
		/// under this key.
		/// </summary>
		public IfcIdentifier Identifier { get { return (IfcIdentifier)(string)Attributes["Identifier"]; } set { SetAttribute<string>("Identifier",(string)value); } } 

		// Inverse Attributes
		private Aggregate<IfcApprovalActorRelationship> invAggActors; 
		public Aggregate<IfcApprovalActorRelationship> Actors { get { if ( invAggActors == null ) { return null; } return ObjectStore.Get<Aggregate<IfcApprovalActorRelationship>>(invAggActors); } }
		/// <summary>
		/// IsRelatedWith and Relates both hold IfcApprovalRelationship items but are read from
		/// different columns, so they are kept as separate lists.
		/// </summary>
		private Aggregate<IfcApprovalRelationship> invAggIsRelatedWith; 
		public Aggregate<IfcApprovalRelationship> IsRelatedWith { get { if ( invAggIsRelatedWith == null ) { return null; } return ObjectStore.Get<Aggregate<IfcApprovalRelationship>>(invAggIsRelatedWith); } }
		private Aggregate<IfcApprovalRelationship> invAggRelates; 
		public Aggregate<IfcApprovalRelationship> Relates { get { if ( invAggRelates == null ) { return null; } return ObjectStore.Get<Aggregate<IfcApprovalRelationship>>(invAggRelates); } }

		/// <summary>
		/// Each inverse column is optional; when it is null the field stays null and its getter
		/// returns null.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			{ long? ag = row.Field<long?>("Actors"); if(ag.HasValue) { invAggActors = ObjectStore.Get<Aggregate<IfcApprovalActorRelationship>>((int)ag); } }
			{ long? ag = row.Field<long?>("IsRelatedWith"); if(ag.HasValue) { invAggIsRelatedWith = ObjectStore.Get<Aggregate<IfcApprovalRelationship>>((int)ag); } }
			{ long? ag = row.Field<long?>("Relates"); if(ag.HasValue) { invAggRelates = ObjectStore.Get<Aggregate<IfcApprovalRelationship>>((int)ag); } }
		}
	} // ENTITY
} // NAMESPACE
