/*
 * Adds a schedule type, a list of applicable dates and one referenced time series to a control.
 * The dates are an aggregate handle and the time series a stored id. LoadValues restores both
 * after the base load, and the getters resolve them through ObjectStore.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTimeSeriesSchedule : IfcControl
	{
		private Aggregate<object> aggApplicableDates;
		Unknown refTimeSeries;

		//attributes
		public IfcTimeSeriesScheduleTypeEnum TimeSeriesScheduleType
		{
			get 
			{
				object test = Attributes["TimeSeriesScheduleType"];
				// A string must match an enum name exactly to parse. Null, empty or
				// differently-cased text returns ANNUAL.
				if (test is string && !string.IsNullOrEmpty((string)test) && Enum.IsDefined(typeof(IfcTimeSeriesScheduleTypeEnum),test))
					return (IfcTimeSeriesScheduleTypeEnum)Enum.Parse(typeof(IfcTimeSeriesScheduleTypeEnum), (string)test);
				if (test is IfcTimeSeriesScheduleTypeEnum)
					return (IfcTimeSeriesScheduleTypeEnum)test;
				return IfcTimeSeriesScheduleTypeEnum.ANNUAL; 			
			}
			set {  this.SetAttribute("TimeSeriesScheduleType", value); }
		}

		public Aggregate<object> ApplicableDates
		{
			get 
			{
				if (this.aggApplicableDates == null) return null;
				return ObjectStore.Get<Aggregate<object>>((IInstance)this.aggApplicableDates);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<object>(this, "ApplicableDates", value);
				this.aggApplicableDates = value;
			}
		}

		public IfcTimeSeries TimeSeries
		{
			get 
			{
				if (this.refTimeSeries == null) return null;
				return ObjectStore.Get<IfcTimeSeries>(this.refTimeSeries);
			}
			set 
			{
				int refValue = (int)ObjectStore.SetInstanceAttribute(this, "TimeSeries", value);
				this.refTimeSeries = new Unknown(refValue);
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    base.LoadValues(row);

		    long? test;
            test = row.Field<long?>("ApplicableDates");
            if (test.HasValue)
			{
				this.aggApplicableDates = ObjectStore.Get<Aggregate<object>>((int)test.Value, false, null);
			}
            // The nullable variable is reused for the second column, and each column is checked on
            // its own. A DBNull dates column therefore does not stop the time series id from
            // loading.
            test = row.Field<long?>("TimeSeries");
            if (test.HasValue) this.refTimeSeries = new Unknown((int)test.Value);
		}
	}
} // namespace Ifc.Base.IfcClasses
