/*
 * Holds one Styles aggregate. LoadValues resolves the row's key through ObjectStore, and the
 * setter hands a new value to ObjectStore and caches it. The getter returns null until either has
 * run.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcPresentationStyleAssignment : Instance
	{
		Aggregate<object> aggStyles = null;
		public Aggregate<object> Styles {
			get {
				if (aggStyles == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<object>>(aggStyles);
			}
			set
			{
				ObjectStore.SetAggregateAttribute(this, "Styles", value);
				aggStyles = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			var attr = row.Field<long?>("Styles");
			if (attr != null) {
				aggStyles = ObjectStore.Get<Aggregate<object>>((int)attr, false, null);
			}
		}
	}
}
