/*
 * Holds an enumeration's name and the aggregate of its allowed values. Both are filled from a
 * DataRow, and the aggregate is read back through ObjectStore.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyEnumeration : EdmInstance
	{
		private EdmAggregate<IfcValue> aggEnumerationValues;
		public IfcLabel Name
		{
			get;
			private set;
		}

		public EdmAggregate<IfcValue> EnumerationValues
		{
			get
			{
				if (this.aggEnumerationValues != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcValue>>(this.aggEnumerationValues);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			// A DBNull key makes EnumerationValues return null rather than an empty aggregate.
			int? num = row.Field<int?>("EnumerationValues");
			if (num.HasValue)
			{
				this.aggEnumerationValues = ObjectStore.Get<EdmAggregate<IfcValue>>(num.Value, false);
			}
		}
	}
}
