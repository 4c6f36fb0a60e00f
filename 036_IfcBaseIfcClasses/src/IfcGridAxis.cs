/*
 * Maps a grid axis. Its tag and sense flag sit in the Attributes table, and its curve is kept as
 * an Unknown reference made from a numeric id. Four inverse lists tie it back to the grids that
 * use it as a U, V or W axis and to virtual grid intersections. LoadValues sets the curve
 * reference and the inverse lists from nullable id columns of a DataRow. The getters return null
 * while a field is unset and otherwise resolve it through ObjectStore on every read.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcGridAxis : Instance
    {
        private Unknown refAxisCurve;

        public IfcLabel AxisTag
        {
            get
            {
                return (IfcLabel)(string)Attributes["AxisTag"];
            }
            set
            {
                this.SetAttribute<string>("AxisTag", value);
            }
        }

        public IfcBoolean SameSense
        {
            get
            {
                // The value is unboxed as bool?, so only a stored bool or null converts, and any
                // other boxed type throws InvalidCastException.
                return (IfcBoolean)(bool?)Attributes["SameSense"];
            }
            set
            {
                this.SetAttribute<bool?>("SameSense", value);
            }
        }

        public IfcCurve AxisCurve
        {
            get
            {
                if (refAxisCurve == null) 
                {
                    return null;
                } else return ObjectStore.Get<IfcCurve>(refAxisCurve);
            }
            set {
                // Only the id the store hands back is kept, narrowed to int and wrapped in
                // Unknown.
                long val = ObjectStore.SetInstanceAttribute<IfcCurve>(this, "AxisCurve", value);
                this.refAxisCurve = new Unknown((int)val);
            }
        }


        /// <summary>
        /// The PartOf lists and HasIntersections have no setters; they are filled only when a row
        /// is loaded.
        /// </summary>
        private Aggregate<IfcGrid> invAggPartOfW;
        public Aggregate<IfcGrid> PartOfW
        {
            get
            {
                if (invAggPartOfW == null)
                {
                    return null;
                }
                else return ObjectStore.Get<Aggregate<IfcGrid>>(invAggPartOfW);
            }
        }

        private Aggregate<IfcGrid> invAggPartOfV;
        public Aggregate<IfcGrid> PartOfV
        {
            get
            {
                if (invAggPartOfV == null)
                {
                    return null;
                }
                else return ObjectStore.Get<Aggregate<IfcGrid>>(invAggPartOfV);
            }
        }

        private Aggregate<IfcGrid> invAggPartOfU;
        public Aggregate<IfcGrid> PartOfU
        {
            get
            {
                if (invAggPartOfU == null)
                {
                    return null;
                }
                else return ObjectStore.Get<Aggregate<IfcGrid>>(invAggPartOfU);
            }
        }

        private Aggregate<IfcVirtualGridIntersection> invAggHasIntersections;
        public Aggregate<IfcVirtualGridIntersection> HasIntersections
        {
            get
            {
                if (invAggHasIntersections == null)
                {
                    return null;
                }
                else return ObjectStore.Get<Aggregate<IfcVirtualGridIntersection>>(invAggHasIntersections);
            }
        }



        protected override void LoadValues(DataRow row)
        {

            // A null AxisCurve column leaves refAxisCurve null, so AxisCurve returns null without
            // calling ObjectStore.
            long? _AxisCurve = row.Field<long?>("AxisCurve");
            if (_AxisCurve != null) {
                refAxisCurve = new Unknown((int)_AxisCurve);
            }

            long? _PartOfW = row.Field<long?>("PartOfW");
            if (_PartOfW != null) {
                invAggPartOfW = ObjectStore.Get<Aggregate<IfcGrid>>((int)_PartOfW);
            }

            long? _PartOfV = row.Field<long?>("PartOfV");
            if (_PartOfV != null) {
                invAggPartOfV = ObjectStore.Get<Aggregate<IfcGrid>>((int)_PartOfV);
            }

            long? _PartOfU = row.Field<long?>("PartOfU");
            if (_PartOfU != null) {
                invAggPartOfU = ObjectStore.Get<Aggregate<IfcGrid>>((int)_PartOfU);
            }

            long? _HasIntersections = row.Field<long?>("HasIntersections");
            if (_HasIntersections != null) {
                invAggHasIntersections = ObjectStore.Get<Aggregate<IfcVirtualGridIntersection>>((int)_HasIntersections);
            }

        }

    }


}
