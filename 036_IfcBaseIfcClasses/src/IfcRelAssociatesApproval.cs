/*
 * Associates objects with an approval that is stored as the object itself, either fetched by id in
 * LoadValues or taken from the setter, rather than as an Unknown id.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesApproval : IfcRelAssociates
	{
		private IfcApproval refRelatingApproval;

		public IfcApproval RelatingApproval
		{
			get { if (refRelatingApproval == null) { return null; } else return ObjectStore.Get<IfcApproval>(refRelatingApproval); }
			set { ObjectStore.SetInstanceAttribute<IfcApproval>(this, "RelatingApproval", value); refRelatingApproval = value; }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingApprovalID = row.Field<long?>("RelatingApproval");
			if (RelatingApprovalID.HasValue)
			{
				refRelatingApproval = ObjectStore.Get<IfcApproval>((int)RelatingApprovalID, false);
			}
		}
	}
}
