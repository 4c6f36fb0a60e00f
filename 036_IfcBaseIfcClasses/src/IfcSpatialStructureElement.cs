/*
 * Adds to every spatial structure element a long name, a composition kind and three read-only
 * relationship collections. The name and kind live in the inherited Attributes store. The
 * collections are private fields that only LoadValues fills, from nullable integer columns of a
 * data row. Each getter hands the held aggregate to ObjectStore for resolution, or returns null
 * when the column was empty.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses {
	public abstract class IfcSpatialStructureElement : IfcProduct {

		public IfcLabel LongName {
			get { return (IfcLabel)(string)Attributes["LongName"]; }
			set { SetAttribute("LongName", (string)value); }
		}

		public IfcElementCompositionEnum CompositionType {
			get {
				object tempValue = Attributes["CompositionType"];
				if (tempValue is string
						&& !String.IsNullOrEmpty((string)tempValue)
						&& Enum.IsDefined(typeof(IfcElementCompositionEnum), tempValue)) {
					return (IfcElementCompositionEnum)Enum.Parse(typeof(IfcElementCompositionEnum), (string)tempValue);
				} else if (tempValue is IfcElementCompositionEnum) {
					return (IfcElementCompositionEnum)tempValue;
				} else {
					// Anything that is neither a defined member name nor an enum value, null
					// included, reads as COMPLEX.
					return IfcElementCompositionEnum.COMPLEX;
				}
			}
			set { SetAttribute("CompositionType", value); }
		}

		/// <summary>
		/// Filled only by LoadValues; with no setter, the collection can't be replaced through this
		/// class.
		/// </summary>
		private Aggregate<IfcRelReferencedInSpatialStructure> invAggReferencesElements;
		public Aggregate<IfcRelReferencedInSpatialStructure> ReferencesElements {
			get {
				if (invAggReferencesElements == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcRelReferencedInSpatialStructure>>(invAggReferencesElements);
			}
		}

		private Aggregate<IfcRelServicesBuildings> invAggServicedBySystems;
		public Aggregate<IfcRelServicesBuildings> ServicedBySystems {
			get {
				if (invAggServicedBySystems == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcRelServicesBuildings>>(invAggServicedBySystems);
			}
		}

		private Aggregate<IfcRelContainedInSpatialStructure> invAggContainsElements;
		public Aggregate<IfcRelContainedInSpatialStructure> ContainsElements {
			get {
				if (invAggContainsElements == null) {
					return null;
				}
				return ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>(invAggContainsElements);
			}
		}

		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			// base.LoadValues runs first. Each of the three columns is handled on its own, so a
			// null in one leaves only that collection null, and only its getter returns null.
			long? tempref0 = row.Field<long?>("ReferencesElements");
			if (tempref0.HasValue) {
				invAggReferencesElements = ObjectStore.Get<Aggregate<IfcRelReferencedInSpatialStructure>>((long)(int)tempref0, false, null);
			}
			long? tempref1 = row.Field<long?>("ServicedBySystems");
			if (tempref1.HasValue) {
				invAggServicedBySystems = ObjectStore.Get<Aggregate<IfcRelServicesBuildings>>((long)(int)tempref1, false, null);
			}
			long? tempref2 = row.Field<long?>("ContainsElements");
			if (tempref2.HasValue) {
				invAggContainsElements = ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>((long)(int)tempref2, false, null);
			}
		}
	}
} 
