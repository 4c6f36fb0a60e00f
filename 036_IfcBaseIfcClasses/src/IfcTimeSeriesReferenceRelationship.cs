/*
 * Ties one time series instance to a list of untyped references. The time series is kept as a
 * stored id wrapped in an Unknown, and the references as an aggregate handle. LoadValues restores
 * each one only when its column is non-null, and the getters resolve both through ObjectStore.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTimeSeriesReferenceRelationship : Instance
	{
		Unknown refReferencedTimeSeries;
		private Aggregate<object> aggTimeSeriesReferences;

		//attributes
		public IfcTimeSeries ReferencedTimeSeries
		{
			get 
			{
				if (this.refReferencedTimeSeries == null) return null;
				return ObjectStore.Get<IfcTimeSeries>(this.refReferencedTimeSeries);
			}
			set 
			{
				// The id the store returns for the assigned instance is what gets cached, not the
				// instance itself.
				int refValue = (int)ObjectStore.SetInstanceAttribute(this, "ReferencedTimeSeries", value);
				this.refReferencedTimeSeries = new Unknown(refValue);
			}
		}

		public Aggregate<object> TimeSeriesReferences
		{
			get 
			{
				if (this.aggTimeSeriesReferences == null) return null;
				return ObjectStore.Get<Aggregate<object>>((IInstance)this.aggTimeSeriesReferences);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<object>(this, "TimeSeriesReferences", value);
				this.aggTimeSeriesReferences = value;
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    long? refValue;
            refValue = row.Field<long?>("ReferencedTimeSeries");
            if (refValue.HasValue) this.refReferencedTimeSeries = new Unknown((int)refValue.Value);
            long? test;
            test = row.Field<long?>("TimeSeriesReferences");
            if (test.HasValue)
			{
				this.aggTimeSeriesReferences = ObjectStore.Get<Aggregate<object>>((int)test.Value, false, null);
			}
		}

	}
} // namespace Ifc.Base.IfcClasses
