/*
 * Wraps a geometric set whose Elements list of untyped members lives in ObjectStore. LoadValues
 * fetches the aggregate by the id in the Elements column, and the getter looks it up again through
 * ObjectStore on each read.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcGeometricSet : IfcGeometricRepresentationItem
    {
        private Aggregate<object> aggElements;

        public Aggregate<object> Elements
        {
            get
            {
                if (aggElements == null)
                {
                    return null;
                } else return ObjectStore.Get<Aggregate<object>>(aggElements);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<object>(this, "Elements", value);
                this.aggElements = value;
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? _Elements = row.Field<long?>("Elements");
            // A DBNull column gives null here and leaves the list unset, so Elements returns null.
            if (_Elements != null) {
                aggElements = ObjectStore.Get<Aggregate<object>>((int)_Elements);
            }

        }

    }


}
