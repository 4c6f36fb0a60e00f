/*
 * Extends a linear action with a shape aspect that locates the varying load and a collection of
 * subsequent loads. Both fields hold objects, not identifiers. Setters write through ObjectStore
 * and keep the given value, and LoadValues fetches both by column id after base.LoadValues.
 */
using System.Data;

namespace Ifc.Base.IfcClasses {
	public class IfcStructuralLinearActionVarying : IfcStructuralLinearAction {
		private IfcShapeAspect refVaryingAppliedLoadLocation;
		private Aggregate<IfcStructuralLoad> aggSubsequentAppliedLoads;

		public IfcShapeAspect VaryingAppliedLoadLocation {
			get {
				if (refVaryingAppliedLoadLocation == null) {
					return null;
				}
				return ObjectStore.Get<IfcShapeAspect>(refVaryingAppliedLoadLocation);
			}
			set {
				ObjectStore.SetInstanceAttribute(this, "VaryingAppliedLoadLocation", value);
				refVaryingAppliedLoadLocation = value;
			}
		}

		public Aggregate<IfcStructuralLoad> SubsequentAppliedLoads {
			get {
				if (aggSubsequentAppliedLoads == null) {
					return null;
				}
				// Each read passes the held aggregate back to ObjectStore instead of returning the
				// field, so the result comes from the store.
				return ObjectStore.Get<Aggregate<IfcStructuralLoad>>(aggSubsequentAppliedLoads);
			}
			set {
				ObjectStore.SetAggregateAttribute(this, "SubsequentAppliedLoads", value);
				aggSubsequentAppliedLoads = value;
			}
		}

		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			long? tempref0 = row.Field<long?>("VaryingAppliedLoadLocation");
			if (tempref0.HasValue) {
				refVaryingAppliedLoadLocation = ObjectStore.Get<IfcShapeAspect>((long)(int)tempref0, false, null);
			}
			long? tempagg1 = row.Field<long?>("SubsequentAppliedLoads");
			if (tempagg1.HasValue) {
				aggSubsequentAppliedLoads = ObjectStore.Get<Aggregate<IfcStructuralLoad>>((long)(int)tempagg1, false, null);
			}
		}
	}
} 
