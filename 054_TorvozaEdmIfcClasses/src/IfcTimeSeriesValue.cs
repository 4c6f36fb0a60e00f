using System.Collections.Generic;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A set of one or more single measure values in a time series.
    /// </summary>
    /// <remarks>
    /// It may refer to a list of data in time series form, in which the index of the time series value is the time at which the
    /// value is exactly measured.
    /// NOTE: Only monotonically increasing time series are allowed to be used as attribute values to ensure conformance with the
    /// internal data check rules.
    /// </remarks>
    public class IfcTimeSeriesValue : EdmInstance
    {
        /// <summary>
        /// Value list aggregate; null when the ListValues column is null.
        /// </summary>
        private EdmAggregate<IfcValue> aggListValues;

        /// <summary>
        /// List of simple or aggregate values that define the values of this time series.
        /// </summary>
        public EdmAggregate<IfcValue> ListValues
        {
            get
            {
                return aggListValues == null ? null : ObjectStore.Get<EdmAggregate<IfcValue>>(aggListValues);
            }
        }

        /// <summary>
        /// No base call; the value list is the only field loaded.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            int? ListValues = row.Field<int?>("ListValues");

            if (ListValues != null)
                this.aggListValues = ObjectStore.Get<EdmAggregate<IfcValue>>((int)ListValues);
        }
    }
}
