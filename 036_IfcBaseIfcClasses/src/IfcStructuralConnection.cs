/*
 * Gives structural connections an applied boundary condition, kept as a store identifier and
 * resolved on read. It also adds a read-only collection of member connections that only LoadValues
 * fills from a data row.
 */
using System.Data;

namespace Ifc.Base.IfcClasses {
	public abstract class IfcStructuralConnection : IfcStructuralItem {
		private Unknown refAppliedCondition;

		public IfcBoundaryCondition AppliedCondition {
			get {
				if (refAppliedCondition == null) {
					return null;
				}
				return ObjectStore.Get<IfcBoundaryCondition>(refAppliedCondition);
			}
			// The store write happens first and its returned id replaces the field, so reads of a
			// set condition go through ObjectStore.
			set {
				long result = ObjectStore.SetInstanceAttribute(this, "AppliedCondition", value);
				refAppliedCondition = new Unknown((int)result);
			}
		}

		private Aggregate<IfcRelConnectsStructuralMember> invAggConnectsStructuralMembers;
		public Aggregate<IfcRelConnectsStructuralMember> ConnectsStructuralMembers {
			get {
				if (invAggConnectsStructuralMembers == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcRelConnectsStructuralMember>>(invAggConnectsStructuralMembers);
			}
		}

		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			long? tempValue = row.Field<long?>("AppliedCondition");
			if (tempValue.HasValue) {
				refAppliedCondition = new Unknown((int)tempValue);
			}
			long? tempref0 = row.Field<long?>("ConnectsStructuralMembers");
			if (tempref0.HasValue) {
				invAggConnectsStructuralMembers = ObjectStore.Get<Aggregate<IfcRelConnectsStructuralMember>>((long)(int)tempref0, false, null);
			}
		}
	}
} 
