/*
 * Wraps one list of untyped values as an aggregate handle. LoadValues restores it from the row id,
 * the getter resolves it through ObjectStore, and the setter writes to the store before caching
 * the handle.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTimeSeriesValue : Instance
	{
		private Aggregate<object> aggListValues;

		//nested list
		public Aggregate<object> ListValues
		{
			get 
			{
				if (this.aggListValues == null) return null;
				return ObjectStore.Get<Aggregate<object>>((IInstance)this.aggListValues);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<object>(this, "ListValues", value);
				this.aggListValues = value;
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    long? test;
            test = row.Field<long?>("ListValues");
            if (test.HasValue)
			{
				this.aggListValues = ObjectStore.Get<Aggregate<object>>((int)test.Value, false, null);
			}
		}
	}
} // namespace Ifc.Base.IfcClasses
