/*
 * Gives every structural item a read-only collection of activity assignments. LoadValues fills it
 * only when it finds a non-null column, after base.LoadValues has run. The getter resolves it
 * through ObjectStore, or returns null when the column was null.
 */
using System.Data;

namespace Ifc.Base.IfcClasses {
	public abstract class IfcStructuralItem : IfcProduct, IfcStructuralActivityAssignmentSelect {

		private Aggregate<IfcRelConnectsStructuralActivity> invAggAssignedStructuralActivity;
		public Aggregate<IfcRelConnectsStructuralActivity> AssignedStructuralActivity {
			get {
				if (invAggAssignedStructuralActivity == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcRelConnectsStructuralActivity>>(invAggAssignedStructuralActivity);
			}
		}

		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			long? tempref0 = row.Field<long?>("AssignedStructuralActivity");
			if (tempref0.HasValue) {
				invAggAssignedStructuralActivity = ObjectStore.Get<Aggregate<IfcRelConnectsStructuralActivity>>((long)(int)tempref0, false, null);
			}
		}
	}
} 
