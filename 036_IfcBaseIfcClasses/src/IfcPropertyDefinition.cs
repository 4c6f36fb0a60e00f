/*
 * Abstract property-definition base adding one read-only HasAssociations aggregate. It is loaded
 * from its key column after the IfcRoot columns and resolved through ObjectStore on each read.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;
	
	using static IfcConstants;
	
	public abstract class IfcPropertyDefinition : IfcRoot
	{
		Aggregate<IfcRelAssociates> invAggHasAssociations = null;
		public Aggregate<IfcRelAssociates> HasAssociations {
			get {
				if (invAggHasAssociations == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRelAssociates>>(invAggHasAssociations);
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var attr = row.Field<long?>("HasAssociations");
			if (attr != null) {
				invAggHasAssociations = ObjectStore.Get<Aggregate<IfcRelAssociates>>((int)attr, false, null);
			}
		}
	}
}
