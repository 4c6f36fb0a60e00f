/*
 * Adds to every structural activity a coordinate choice, an applied load, and the relationship
 * that assigns it to a structural item. The choice lives in Attributes and the load is a store
 * identifier resolved on each read. The assignment is an aggregate that only LoadValues fills, and
 * base.LoadValues runs before either is read from the row.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses {
	public abstract class IfcStructuralActivity : IfcProduct {
		private Unknown refAppliedLoad;

		public IfcGlobalOrLocalEnum GlobalOrLocal {
			get {
				object tempValue = Attributes["GlobalOrLocal"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcGlobalOrLocalEnum), tempValue)) {
					return (IfcGlobalOrLocalEnum)Enum.Parse(typeof(IfcGlobalOrLocalEnum), (string)tempValue);
				} else if (tempValue is IfcGlobalOrLocalEnum) {
					return (IfcGlobalOrLocalEnum)tempValue;
				} else {
					// Null or an unrecognised value reads as GLOBAL_COORDS.
					return IfcGlobalOrLocalEnum.GLOBAL_COORDS;
				}
			}
			set { SetAttribute("GlobalOrLocal", value); }
		}

		public IfcStructuralLoad AppliedLoad {
			get {
				if (refAppliedLoad == null) {
					return null;
				}
				return ObjectStore.Get<IfcStructuralLoad>(refAppliedLoad);
			}
			set {
				long result = ObjectStore.SetInstanceAttribute(this, "AppliedLoad", value);
				refAppliedLoad = new Unknown((int)result);
			}
		}

		private Aggregate<IfcRelConnectsStructuralActivity> invAggRefAssignedToStructuralItem;
		/// <summary>
		/// Exposes a single relationship from a collection. It returns the first element if the
		/// aggregate has any, and null if the aggregate is empty or was never loaded; later
		/// elements can't be reached through this property.
		/// </summary>
		public IfcRelConnectsStructuralActivity AssignedToStructuralItem {
			get {
				if (invAggRefAssignedToStructuralItem == null) {
					return null;
				}
				Aggregate<IfcRelConnectsStructuralActivity> temp = ObjectStore.Get<Aggregate<IfcRelConnectsStructuralActivity>>(invAggRefAssignedToStructuralItem);
				if (temp.Count > 0) {
					return temp[0];
				} else {
					return null;
				}
			}
		}

		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			long? tempValue = row.Field<long?>("AppliedLoad");
			if (tempValue.HasValue) {
				refAppliedLoad = new Unknown((int)tempValue);
			}
			long? tempref0 = row.Field<long?>("AssignedToStructuralItem");
			if (tempref0.HasValue) {
				invAggRefAssignedToStructuralItem = ObjectStore.Get<Aggregate<IfcRelConnectsStructuralActivity>>((long)(int)tempref0, false, null);
			}
		}
	}
} 
