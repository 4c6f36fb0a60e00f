/*
 * Holds a grid's three axis lists (U, V, W) and the inverse ContainedInStructure relation, each as
 * an Aggregate taken from ObjectStore. LoadValues reads one nullable id column per list after the
 * base product loads. Each getter returns null until its field is set and otherwise looks the
 * aggregate up again through ObjectStore. The axis lists can also be assigned, which writes to
 * ObjectStore first and then keeps the value locally. ContainedInStructure has no setter and comes
 * only from the loaded row.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcGrid : IfcProduct
    {
        private Aggregate<IfcGridAxis> aggUAxes;

        private Aggregate<IfcGridAxis> aggVAxes;

        private Aggregate<IfcGridAxis> aggWAxes;

        public Aggregate<IfcGridAxis> UAxes
        {
            get
            {
                if (aggUAxes == null)
                {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcGridAxis>>(aggUAxes);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcGridAxis>(this, "UAxes", value);
                this.aggUAxes = value;
            }
        }

        public Aggregate<IfcGridAxis> VAxes
        {
            get
            {
                if (aggVAxes == null)
                {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcGridAxis>>(aggVAxes);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcGridAxis>(this, "VAxes", value);
                this.aggVAxes = value;
            }
        }

        public Aggregate<IfcGridAxis> WAxes
        {
            get
            {
                if (aggWAxes == null)
                {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcGridAxis>>(aggWAxes);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcGridAxis>(this, "WAxes", value);
                this.aggWAxes = value;
            }
        }

        /// <summary>
        /// This inverse relation is filled only by LoadValues, so it stays null on an instance that
        /// was never loaded from a row.
        /// </summary>
        private Aggregate<IfcRelContainedInSpatialStructure> invAggContainedInStructure;
        public Aggregate<IfcRelContainedInSpatialStructure> ContainedInStructure
        {
            get
            {
                if (invAggContainedInStructure == null)
                {
                    return null;
                }
                else return ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>(invAggContainedInStructure);
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // Each column is optional. A DBNull becomes null and leaves that axis list unset, and
            // a present id is narrowed to int for the lookup.
            long? _UAxes = row.Field<long?>("UAxes");
            if (_UAxes != null) {
                aggUAxes = ObjectStore.Get<Aggregate<IfcGridAxis>>((int)_UAxes);
            }

            long? _VAxes = row.Field<long?>("VAxes");
            if (_VAxes != null) {
                aggVAxes = ObjectStore.Get<Aggregate<IfcGridAxis>>((int)_VAxes);
            }

            long? _WAxes = row.Field<long?>("WAxes");
            if (_WAxes != null) {
                aggWAxes = ObjectStore.Get<Aggregate<IfcGridAxis>>((int)_WAxes);
            }

            long? _ContainedInStructure = row.Field<long?>("ContainedInStructure");
            if (_ContainedInStructure != null) {
                invAggContainedInStructure = ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>((int)_ContainedInStructure);
            }

        }

    }


}
