/*
 * Adds a destabilizing flag and a causing reaction to structural actions. The flag lives in
 * Attributes. The reaction is kept as a store identifier, set by the setter from ObjectStore's
 * result or by LoadValues from a non-null column, and resolved through ObjectStore on each read.
 */
using System.Data;

namespace Ifc.Base.IfcClasses {
	public abstract class IfcStructuralAction : IfcStructuralActivity {
		private Unknown refCausedBy;

		public bool? DestabilizingLoad {
			get { return (bool?)Attributes["DestabilizingLoad"]; }
			set { SetAttribute("DestabilizingLoad", value); }
		}

		public IfcStructuralReaction CausedBy {
			get {
				if (refCausedBy == null) {
					return null;
				}
				return ObjectStore.Get<IfcStructuralReaction>(refCausedBy);
			}
			set {
				long result = ObjectStore.SetInstanceAttribute(this, "CausedBy", value);
				refCausedBy = new Unknown((int)result);
			}
		}
		protected override void LoadValues(DataRow row) {
			base.LoadValues(row);
			long? tempValue = row.Field<long?>("CausedBy");
			if (tempValue.HasValue) {
				refCausedBy = new Unknown((int)tempValue);
			}
		}
	}
} 
