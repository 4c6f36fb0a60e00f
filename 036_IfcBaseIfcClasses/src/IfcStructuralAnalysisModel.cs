/*
 * Describes a structural analysis model with a predefined kind, an orientation placement, and two
 * collections of load and result groups. Each reference and collection field holds the object
 * itself rather than an identifier. Setters write through ObjectStore and then keep the given
 * value, LoadValues fetches from the store by column id, and getters resolve the held object
 * through ObjectStore again on every read.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses {
	public class IfcStructuralAnalysisModel : IfcSystem {
		private IfcAxis2Placement3D refOrientationOf2DPlane;
		private Aggregate<IfcStructuralLoadGroup> aggLoadedBy;
		private Aggregate<IfcStructuralResultGroup> aggHasResults;

		public IfcAnalysisModelTypeEnum PredefinedType {
			get {
				object tempValue = Attributes["PredefinedType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcAnalysisModelTypeEnum), tempValue)) {
					return (IfcAnalysisModelTypeEnum)Enum.Parse(typeof(IfcAnalysisModelTypeEnum), (string)tempValue);
				} else if (tempValue is IfcAnalysisModelTypeEnum) {
					return (IfcAnalysisModelTypeEnum)tempValue;
				} else {
					// Null or any unrecognised value reads as IN_PLANE_LOADING_2D.
					return IfcAnalysisModelTypeEnum.IN_PLANE_LOADING_2D;
				}
			}
			set { SetAttribute("PredefinedType", value); }
		}

		public IfcAxis2Placement3D OrientationOf2DPlane {
			get {
				if (refOrientationOf2DPlane == null) {
					return null;
				}
				return ObjectStore.Get<IfcAxis2Placement3D>(refOrientationOf2DPlane);
			}
			set {
				// The field takes the caller's value after the store write, so assigning null
				// makes the getter return null afterwards.
				ObjectStore.SetInstanceAttribute(this, "OrientationOf2DPlane", value);
				refOrientationOf2DPlane = value;
			}
		}

		public Aggregate<IfcStructuralLoadGroup> LoadedBy {
			get {
				if (aggLoadedBy == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcStructuralLoadGroup>>(aggLoadedBy);
			}
			set {
				// SetAggregateAttribute runs before the field changes. The field then holds the
				// very aggregate passed in, and the getter resolves it through ObjectStore instead
				// of returning it directly.
				ObjectStore.SetAggregateAttribute(this, "LoadedBy", value);
				aggLoadedBy = value;
			}
		}

		public Aggregate<IfcStructuralResultGroup> HasResults {
			get {
				if (aggHasResults == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcStructuralResultGroup>>(aggHasResults);
			}
			set {
				ObjectStore.SetAggregateAttribute(this, "HasResults", value);
				aggHasResults = value;
			}
		}

		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			long? tempref0 = row.Field<long?>("OrientationOf2DPlane");
			if (tempref0.HasValue) {
				refOrientationOf2DPlane = ObjectStore.Get<IfcAxis2Placement3D>((long)(int)tempref0, false, null);
			}
			long? tempagg1 = row.Field<long?>("LoadedBy");
			if (tempagg1.HasValue) {
				aggLoadedBy = ObjectStore.Get<Aggregate<IfcStructuralLoadGroup>>((long)(int)tempagg1, false, null);
			}
			long? tempagg2 = row.Field<long?>("HasResults");
			if (tempagg2.HasValue) {
				aggHasResults = ObjectStore.Get<Aggregate<IfcStructuralResultGroup>>((long)(int)tempagg2, false, null);
			}
		}
	}
} 
