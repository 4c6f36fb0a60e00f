/*
 * Links assigned objects to an actor and a role. RelatingActor is kept only as an Unknown that
 * wraps an id, taken either from the row or from the id SetInstanceAttribute returns, and is
 * resolved through ObjectStore.Get on each read. ActingRole, by contrast, is stored as the object
 * LoadValues fetches or the setter receives.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsToActor : IfcRelAssigns
	{
		private Unknown refRelatingActor;
		private IfcActorRole refActingRole;

		public IfcActor RelatingActor
		{
			get { if (refRelatingActor == null) { return null; } else return ObjectStore.Get<IfcActor>(refRelatingActor); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcActor>(this, "RelatingActor", value); refRelatingActor = new Unknown((int)id); }
		}

		public IfcActorRole ActingRole
		{
			get { if (refActingRole == null) { return null; } else return ObjectStore.Get<IfcActorRole>(refActingRole); }
			set { ObjectStore.SetInstanceAttribute<IfcActorRole>(this, "ActingRole", value); refActingRole = value; }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingActorID = row.Field<long?>("RelatingActor");
			if (RelatingActorID.HasValue)
			{
				refRelatingActor = new Unknown((int)RelatingActorID);
			}
			var ActingRoleID = row.Field<long?>("ActingRole");
			if (ActingRoleID.HasValue)
			{
				refActingRole = ObjectStore.Get<IfcActorRole>((int)ActingRoleID, false);
			}
		}
	}
}
