/*
 * Adds a list of values to a simple property. The list is an aggregate looked up by key during
 * loading and fetched again through ObjectStore by ListValues.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyListValue : IfcSimpleProperty
	{
		private EdmAggregate<IfcValue> aggListValues;
		public EdmAggregate<IfcValue> ListValues
		{
			get
			{
				if (this.aggListValues != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcValue>>(this.aggListValues);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			int? num = row.Field<int?>("ListValues");
			if (num.HasValue)
			{
				this.aggListValues = ObjectStore.Get<EdmAggregate<IfcValue>>(num.Value, false);
			}
		}
	}
}
