/*
 * Links assigned objects to a control that is stored only as an Unknown holding its id. LoadValues
 * takes the id from the row, the setter takes the id SetInstanceAttribute returns, and the getter
 * resolves it through ObjectStore.Get.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsToControl : IfcRelAssigns
	{
		private Unknown refRelatingControl;

		public IfcControl RelatingControl
		{
			get { if (refRelatingControl == null) { return null; } else return ObjectStore.Get<IfcControl>(refRelatingControl); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcControl>(this, "RelatingControl", value); refRelatingControl = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingControlID = row.Field<long?>("RelatingControl");
			if (RelatingControlID.HasValue)
			{
				refRelatingControl = new Unknown((int)RelatingControlID);
			}
		}
	}
}
