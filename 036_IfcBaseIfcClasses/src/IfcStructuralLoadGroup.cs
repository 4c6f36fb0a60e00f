/*
 * Describes a structural load group: its kind, action type and source, a coefficient and a purpose
 * label, plus two read-only relationship collections. Scalar values and enumerations live in the
 * inherited Attributes store, and each enumeration falls back to a fixed member when the stored
 * value is null or unrecognised. The collections are filled only by LoadValues and resolved
 * through ObjectStore on read.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses {
	public class IfcStructuralLoadGroup : IfcGroup {

		public IfcLoadGroupTypeEnum PredefinedType {
			get {
				object tempValue = Attributes["PredefinedType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcLoadGroupTypeEnum), tempValue)) {
					return (IfcLoadGroupTypeEnum)Enum.Parse(typeof(IfcLoadGroupTypeEnum), (string)tempValue);
				} else if (tempValue is IfcLoadGroupTypeEnum) {
					return (IfcLoadGroupTypeEnum)tempValue;
				} else {
					// Null, an empty string, or a name that matches no member (say, one in a
					// different case) all read as LOAD_GROUP.
					return IfcLoadGroupTypeEnum.LOAD_GROUP;
				}
			}
			set { SetAttribute("PredefinedType", value); }
		}

		public IfcActionTypeEnum ActionType {
			get {
				object tempValue = Attributes["ActionType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcActionTypeEnum), tempValue)) {
					return (IfcActionTypeEnum)Enum.Parse(typeof(IfcActionTypeEnum), (string)tempValue);
				} else if (tempValue is IfcActionTypeEnum) {
					return (IfcActionTypeEnum)tempValue;
				} else {
					// Falls back to PERMANENT_G, so an unset action type reads the same as one set
					// to PERMANENT_G.
					return IfcActionTypeEnum.PERMANENT_G;
				}
			}
			set { SetAttribute("ActionType", value); }
		}

		public IfcActionSourceTypeEnum ActionSource {
			get {
				object tempValue = Attributes["ActionSource"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcActionSourceTypeEnum), tempValue)) {
					return (IfcActionSourceTypeEnum)Enum.Parse(typeof(IfcActionSourceTypeEnum), (string)tempValue);
				} else if (tempValue is IfcActionSourceTypeEnum) {
					return (IfcActionSourceTypeEnum)tempValue;
				} else {
					// Falls back to DEAD_LOAD_G for anything that is not a defined name or an enum
					// value.
					return IfcActionSourceTypeEnum.DEAD_LOAD_G;
				}
			}
			set { SetAttribute("ActionSource", value); }
		}

		public IfcRatioMeasure Coefficient {
			// The coefficient must be stored as a boxed double or null, because unboxing any other
			// type throws.
			get { return (IfcRatioMeasure)(double?)Attributes["Coefficient"]; }
			set { SetAttribute("Coefficient", (double?)value); }
		}

		public IfcLabel Purpose {
			get { return (IfcLabel)(string)Attributes["Purpose"]; }
			set { SetAttribute("Purpose", (string)value); }
		}

		private Aggregate<IfcStructuralResultGroup> invAggSourceOfResultGroup;
		public Aggregate<IfcStructuralResultGroup> SourceOfResultGroup {
			get {
				if (invAggSourceOfResultGroup == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcStructuralResultGroup>>(invAggSourceOfResultGroup);
			}
		}

		private Aggregate<IfcStructuralAnalysisModel> invAggLoadGroupFor;
		public Aggregate<IfcStructuralAnalysisModel> LoadGroupFor {
			get {
				if (invAggLoadGroupFor == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcStructuralAnalysisModel>>(invAggLoadGroupFor);
			}
		}

		/// <summary>
		/// base.LoadValues runs first. Each collection is looked up only when its column is
		/// non-null; otherwise its getter keeps returning null.
		/// </summary>
		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			long? tempref0 = row.Field<long?>("SourceOfResultGroup");
			if (tempref0.HasValue) {
				invAggSourceOfResultGroup = ObjectStore.Get<Aggregate<IfcStructuralResultGroup>>((long)(int)tempref0, false, null);
			}
			long? tempref1 = row.Field<long?>("LoadGroupFor");
			if (tempref1.HasValue) {
				invAggLoadGroupFor = ObjectStore.Get<Aggregate<IfcStructuralAnalysisModel>>((long)(int)tempref1, false, null);
			}
		}
	}
} 
