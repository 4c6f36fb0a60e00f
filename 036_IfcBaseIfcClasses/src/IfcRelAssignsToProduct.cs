/*
 * Links assigned objects to a product held as an Unknown id. LoadValues fills the id after the
 * base row load, or the setter fills it from the id SetInstanceAttribute returns, and the getter
 * resolves it through ObjectStore.Get on read.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsToProduct : IfcRelAssigns
	{
		private Unknown refRelatingProduct;

		public IfcProduct RelatingProduct
		{
			get { if (refRelatingProduct == null) { return null; } else return ObjectStore.Get<IfcProduct>(refRelatingProduct); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcProduct>(this, "RelatingProduct", value); refRelatingProduct = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingProductID = row.Field<long?>("RelatingProduct");
			if (RelatingProductID.HasValue)
			{
				refRelatingProduct = new Unknown((int)RelatingProductID);
			}
		}
	}
}
