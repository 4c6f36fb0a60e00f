/*
 * Links an IfcApproval to an untyped Actor value and an IfcActorRole. Approval and Role are cached
 * objects resolved through ObjectStore. Actor stays in the Attributes map and is not touched by
 * LoadValues.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	public partial class IfcApprovalActorRelationship : Instance
	{ // Attributes
		public object Actor { get { return Attributes["Actor"]; } set { SetAttribute<object>("Actor",value); } } 
		/// <summary>
		/// The setter passes the value to ObjectStore first, then caches it for the getter.
		/// </summary>
		private IfcApproval refApproval;public IfcApproval Approval { get { if ( refApproval == null ) { return null; } return ObjectStore.Get<IfcApproval>(refApproval); } set { ObjectStore.SetInstanceAttribute<IfcApproval>(this, "Approval",value); refApproval = value; } } 
		private IfcActorRole refRole;public IfcActorRole Role { get { if ( refRole == null ) { return null; } return ObjectStore.Get<IfcActorRole>(refRole); } set { ObjectStore.SetInstanceAttribute<IfcActorRole>(this, "Role",value); refRole = value; } } 

		protected override void LoadValues(DataRow row)
		{
			{ long? r = row.Field<long?>("Approval"); if(r.HasValue) { refApproval = ObjectStore.Get<IfcApproval>((int)r); } }
			{ long? r = row.Field<long?>("Role"); if(r.HasValue) { refRole = ObjectStore.Get<IfcActorRole>((int)r); } }
		}
	} // ENTITY
} // NAMESPACE
