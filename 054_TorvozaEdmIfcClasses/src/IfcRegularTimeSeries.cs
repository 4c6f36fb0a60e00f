/*
 * Adds a fixed TimeStep and an aggregate of time series values to the base time series. Both are
 * read from a DataRow after the inherited columns.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRegularTimeSeries : IfcTimeSeries
	{
		private EdmAggregate<IfcTimeSeriesValue> aggValues;
		public IfcTimeMeasure TimeStep
		{
			get;
			private set;
		}

		public EdmAggregate<IfcTimeSeriesValue> Values
		{
			get
			{
				if (this.aggValues != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcTimeSeriesValue>>(this.aggValues);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.TimeStep = (IfcTimeMeasure)row.Field<decimal?>("TimeStep");
			// The values aggregate is optional; without a key, Values returns null.
			int? num = row.Field<int?>("Values");
			if (num.HasValue)
			{
				this.aggValues = ObjectStore.Get<EdmAggregate<IfcTimeSeriesValue>>(num.Value, false);
			}
		}
	}
}
