/*
 * Links assigned objects to a resource by id. Either a non-null RelatingResource column or the id
 * SetInstanceAttribute returns from the setter becomes an Unknown, which the getter resolves
 * through ObjectStore.Get.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsToResource : IfcRelAssigns
	{
		private Unknown refRelatingResource;

		public IfcResource RelatingResource
		{
			get { if (refRelatingResource == null) { return null; } else return ObjectStore.Get<IfcResource>(refRelatingResource); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcResource>(this, "RelatingResource", value); refRelatingResource = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingResourceID = row.Field<long?>("RelatingResource");
			if (RelatingResourceID.HasValue)
			{
				refRelatingResource = new Unknown((int)RelatingResourceID);
			}
		}
	}
}
