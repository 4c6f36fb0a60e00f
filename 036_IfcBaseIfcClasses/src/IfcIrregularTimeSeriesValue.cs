/*
 * Represents one entry of an irregular time series: an untyped timestamp in the Attributes table
 * and a list of untyped values held as an Aggregate from ObjectStore. LoadValues fills only that
 * list, from the ListValues column, and the timestamp is read straight from Attributes.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcIrregularTimeSeriesValue : Instance
    {
        private Aggregate<object> aggListValues;

        public object TimeStamp
        {
            get
            {
                // The value is returned as stored, so callers must check its runtime type
                // themselves.
                return Attributes["TimeStamp"];
            }
            set
            {
                this.SetAttribute<object>("TimeStamp", value);
            }
        }

        public Aggregate<object> ListValues
        {
            get
            {
                if (aggListValues == null)
                {
                    return null;
                } else return ObjectStore.Get<Aggregate<object>>(aggListValues);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<object>(this, "ListValues", value);
                this.aggListValues = value;
            }
        }



        protected override void LoadValues(DataRow row)
        {

            long? _ListValues = row.Field<long?>("ListValues");
            if (_ListValues != null) {
                aggListValues = ObjectStore.Get<Aggregate<object>>((int)_ListValues);
            }

        }

    }


}
