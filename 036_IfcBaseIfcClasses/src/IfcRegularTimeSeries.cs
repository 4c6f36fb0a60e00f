using System;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>A regular time series has a schedule time domain of equal, regular intervals. Each time series value is associated by list index to a time step. The zero time step is defined as the IfcScheduleTime.StartTime. All time intervals stated with in the ordinal time value list are stated relative to that IfcScheduleTime.StartTime. The actual time steps of the irregular time series are derived by adding IfcRegularTimeSeries.TimeStep to the previous time step.</para>
    /// 
    /// </summary>
    public class IfcRegularTimeSeries : IfcTimeSeries 
    {
        /// <summary>
        /// Values are matched to time steps by list index; this class stores the list and does not
        /// compute the steps.
        /// </summary>
        private Aggregate<IfcTimeSeriesValue> aggValues;
        /// <summary>
        /// <para>An equal time interval between each pair of time series values, i.e. one may add it to a given point in the time domain to derive the next member in a time series. </para>
        /// 
        /// </summary>
        public IfcTimeMeasure TimeStep
        {
            get
            {
                // Step n lies at StartTime + n * TimeStep; for example, a step of 3600 puts value
                // index 2 at 7200 after the start.
                return (IfcTimeMeasure)(System.Nullable<double>)Attributes["TimeStep"];
            }
            set
            {
                // Zero or negative steps are not rejected here.
                SetAttribute<System.Nullable<double>>("TimeStep", (System.Nullable<double>)value);
            }
        }
        /// <summary>
        /// <para>A list of user-defined values applicable at each time step.</para>
        /// 
        /// </summary>
        public Aggregate<IfcTimeSeriesValue> Values
        {
            get
            {
                if (aggValues == null)
                {
                    // Null when no value list exists, which is distinct from an empty series.
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<IfcTimeSeriesValue>>(aggValues);
            }
            set
            {
                // Stored before caching, so the cached handle matches the store only after a
                // successful write.
                ObjectStore.SetAggregateAttribute<IfcTimeSeriesValue>(this, "Values", value);
                aggValues = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // Base time-series columns load before the values handle.
            base.LoadValues(row);

            System.Nullable<long>  t = row.Field<System.Nullable<long>>("Values");
            if (t.HasValue)
            {
                // The values id is cast to Int32 before resolving.
                aggValues = ObjectStore.Get<Aggregate<IfcTimeSeriesValue>>((long)(Int32)t, false);
            }
        }
    }
}
