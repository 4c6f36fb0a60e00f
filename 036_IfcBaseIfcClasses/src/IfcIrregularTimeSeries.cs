/*
 * Holds an irregular time series' values as an Aggregate of IfcIrregularTimeSeriesValue.
 * LoadValues fetches it from ObjectStore by the Values column after the base series loads. The
 * getter returns null until it is set, and the setter writes to ObjectStore before keeping the
 * aggregate locally.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcIrregularTimeSeries : IfcTimeSeries
    {
        private Aggregate<IfcIrregularTimeSeriesValue> aggValues;

        public Aggregate<IfcIrregularTimeSeriesValue> Values
        {
            get
            {
                if (aggValues == null)
                {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcIrregularTimeSeriesValue>>(aggValues);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcIrregularTimeSeriesValue>(this, "Values", value);
                this.aggValues = value;
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? _Values = row.Field<long?>("Values");
            if (_Values != null) {
                aggValues = ObjectStore.Get<Aggregate<IfcIrregularTimeSeriesValue>>((int)_Values);
            }

        }

    }


}
