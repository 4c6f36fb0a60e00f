/*
 * Adds two read-only inverse aggregates to a product representation: the products using this shape
 * and its shape aspects. Both are filled only by LoadValues and resolved through ObjectStore on
 * read.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcProductDefinitionShape : IfcProductRepresentation
	{
		Aggregate<IfcProduct> invAggShapeOfProduct = null;
		public Aggregate<IfcProduct> ShapeOfProduct {
			get {
				if (invAggShapeOfProduct == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcProduct>>(invAggShapeOfProduct);
			}
		}
		
		Aggregate<IfcShapeAspect> invAggHasShapeAspects = null;
		public Aggregate<IfcShapeAspect> HasShapeAspects {
			get {
				if (invAggHasShapeAspects == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcShapeAspect>>(invAggHasShapeAspects);
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			// The base call loads Representations first. This class then reads its two inverse
			// columns, and each stays null when the row has no key.
			base.LoadValues(row);
			var attr = row.Field<long?>("ShapeOfProduct");
			if (attr != null) {
				invAggShapeOfProduct = ObjectStore.Get<Aggregate<IfcProduct>>((int)attr, false, null);
			}
			var attr1 = row.Field<long?>("HasShapeAspects");
			if (attr1 != null) {
				invAggHasShapeAspects = ObjectStore.Get<Aggregate<IfcShapeAspect>>((int)attr1, false, null);
			}
		}
	}
}
