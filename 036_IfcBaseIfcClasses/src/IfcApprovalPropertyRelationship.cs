/*
 * Ties one IfcApproval to a collection of IfcProperty items. Both are cached after being passed to
 * ObjectStore and are resolved again through it on each read. LoadValues takes the aggregate and
 * the approval from two optional row columns.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	public partial class IfcApprovalPropertyRelationship : Instance
	{ // Attributes
		private Aggregate<IfcProperty> aggApprovedProperties;
		public Aggregate<IfcProperty> ApprovedProperties { get { if ( aggApprovedProperties == null ) { return null; } return ObjectStore.Get<Aggregate<IfcProperty>>(aggApprovedProperties); } set { ObjectStore.SetAggregateAttribute<IfcProperty>(this, "ApprovedProperties",value); aggApprovedProperties = value; } } 
		private IfcApproval refApproval;public IfcApproval Approval { get { if ( refApproval == null ) { return null; } return ObjectStore.Get<IfcApproval>(refApproval); } set { ObjectStore.SetInstanceAttribute<IfcApproval>(this, "Approval",value); refApproval = value; } } 

		/// <summary>
		/// Column values are longs narrowed to int before lookup; a null cell leaves the field, and
		/// so the property, null.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			{ long? ag = row.Field<long?>("ApprovedProperties"); if(ag.HasValue) { aggApprovedProperties = ObjectStore.Get<Aggregate<IfcProperty>>((int)ag); } }
			{ long? r = row.Field<long?>("Approval"); if(r.HasValue) { refApproval = ObjectStore.Get<IfcApproval>((int)r); } }
		}
	} // ENTITY
} // NAMESPACE
