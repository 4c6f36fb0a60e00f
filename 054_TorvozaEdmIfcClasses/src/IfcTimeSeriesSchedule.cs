using System;
using System.Data;
using System.Linq;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Description of a time series starting at a specified point in time.
    /// </summary>
    /// <remarks>
    /// It allows for the definition of the starting point of operations of an object that acts like a controller (such as the
    /// IfcAssemblyAction or an IfcController), whose scheduled attribute values are defined as time series.
    /// NOTE: The reference point of a time series can also be defined by the base attribute of the IfcFunctionBasedControl.
    /// </remarks>
    public class IfcTimeSeriesSchedule : IfcControl
    {
        /// <summary>
        /// Applicable dates aggregate; null when its column is null.
        /// </summary>
        private EdmAggregate<IfcDateTimeSelect> aggApplicableDates;

        /// <summary>
        /// Holds the time series id for a fetch when TimeSeries is read.
        /// </summary>
        private EdmUnknown refTimeSeries;

        /// <summary>
        /// NOTE: If the TimeSeriesScheduleType= PRODUCTIONTIME or “LOADTIME” the time series defines when an
        /// element is manufactured or delivered. In this case the attribute ApplicableDates can not be used.
        /// </summary>
        public IfcTimeSeriesScheduleTypeEnum TimeSeriesScheduleType { get; private set; }

        /// <summary>
        /// Date, or date range, at which the schedule applies.
        /// </summary>
        public EdmAggregate<IfcDateTimeSelect> ApplicableDates
        {
            get
            {
                return aggApplicableDates == null ? null : ObjectStore.Get<EdmAggregate<IfcDateTimeSelect>>(aggApplicableDates);
            }
        }

        /// <summary>
        /// Time series values, that have a defined point in time, from which the time series is initialized.
        /// </summary>
        public IfcTimeSeries TimeSeries
        {
            get
            {
                return refTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refTimeSeries);
            }
        }

        /// <summary>
        /// Loads the control values first, then the schedule type, dates and series.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // A null or empty type keeps the enum default; an unknown name makes Enum.Parse throw.
            string TimeSeriesScheduleType = row.Field<string>("TimeSeriesScheduleType");
            if (!String.IsNullOrEmpty(TimeSeriesScheduleType))
                this.TimeSeriesScheduleType = (IfcTimeSeriesScheduleTypeEnum)Enum.Parse(typeof(IfcTimeSeriesScheduleTypeEnum), TimeSeriesScheduleType);

            // The dates column holds an aggregate id, fetched from the store here.
            int? ApplicableDates = row.Field<int?>("ApplicableDates");

            if (ApplicableDates != null)
                this.aggApplicableDates = ObjectStore.Get<EdmAggregate<IfcDateTimeSelect>>((int)ApplicableDates);
            
            // The series is kept only as an EdmUnknown id and resolved when TimeSeries is read.
            int? TimeSeries = row.Field<int?>("TimeSeries");

            if (TimeSeries != null)
                this.refTimeSeries = new EdmUnknown((int)TimeSeries);
        }
    }
}
