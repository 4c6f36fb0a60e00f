/*
 * Links assigned objects to a group by id alone. The getter returns null until LoadValues or the
 * setter has stored an Unknown for that id, and after that it resolves the id through
 * ObjectStore.Get.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsToGroup : IfcRelAssigns
	{
		private Unknown refRelatingGroup;

		public IfcGroup RelatingGroup
		{
			get { if (refRelatingGroup == null) { return null; } else return ObjectStore.Get<IfcGroup>(refRelatingGroup); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcGroup>(this, "RelatingGroup", value); refRelatingGroup = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingGroupID = row.Field<long?>("RelatingGroup");
			if (RelatingGroupID.HasValue)
			{
				refRelatingGroup = new Unknown((int)RelatingGroupID);
			}
		}
	}
}
