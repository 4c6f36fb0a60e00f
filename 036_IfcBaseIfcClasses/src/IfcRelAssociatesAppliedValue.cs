/*
 * Associates objects with an applied value that is kept only as an Unknown id and resolved through
 * ObjectStore.Get. A null RelatingAppliedValue column leaves the field as it was, so on a fresh
 * instance the getter keeps returning null.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesAppliedValue : IfcRelAssociates
	{
		private Unknown refRelatingAppliedValue;

		public IfcAppliedValue RelatingAppliedValue
		{
			get { if (refRelatingAppliedValue == null) { return null; } else return ObjectStore.Get<IfcAppliedValue>(refRelatingAppliedValue); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcAppliedValue>(this, "RelatingAppliedValue", value); refRelatingAppliedValue = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingAppliedValueID = row.Field<long?>("RelatingAppliedValue");
			if (RelatingAppliedValueID.HasValue)
			{
				refRelatingAppliedValue = new Unknown((int)RelatingAppliedValueID);
			}
		}
	}
}
