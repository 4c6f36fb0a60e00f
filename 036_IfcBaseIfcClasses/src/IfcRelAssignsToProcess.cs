/*
 * Links assigned objects to a process and a quantity. The process is held as an Unknown that wraps
 * its id and is resolved through ObjectStore.Get when read, while the quantity is held as the
 * IfcMeasureWithUnit object itself.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsToProcess : IfcRelAssigns
	{
		private Unknown refRelatingProcess;
		private IfcMeasureWithUnit refQuantityInProcess;

		public IfcProcess RelatingProcess
		{
			get { if (refRelatingProcess == null) { return null; } else return ObjectStore.Get<IfcProcess>(refRelatingProcess); }
			// The id returned by SetInstanceAttribute is narrowed to int and wrapped, so this
			// setter never stores the passed object itself.
			set { var id = ObjectStore.SetInstanceAttribute<IfcProcess>(this, "RelatingProcess", value); refRelatingProcess = new Unknown((int)id); }
		}

		public IfcMeasureWithUnit QuantityInProcess
		{
			get { if (refQuantityInProcess == null) { return null; } else return ObjectStore.Get<IfcMeasureWithUnit>(refQuantityInProcess); }
			set { ObjectStore.SetInstanceAttribute<IfcMeasureWithUnit>(this, "QuantityInProcess", value); refQuantityInProcess = value; }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingProcessID = row.Field<long?>("RelatingProcess");
			if (RelatingProcessID.HasValue)
			{
				refRelatingProcess = new Unknown((int)RelatingProcessID);
			}
			var QuantityInProcessID = row.Field<long?>("QuantityInProcess");
			if (QuantityInProcessID.HasValue)
			{
				refQuantityInProcess = ObjectStore.Get<IfcMeasureWithUnit>((int)QuantityInProcessID, false);
			}
		}
	}
}
