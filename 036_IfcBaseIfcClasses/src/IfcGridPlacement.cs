/*
 * Places an object by two virtual grid intersections, a location and a reference direction. Both
 * fields hold the intersection instances themselves rather than ids. LoadValues fetches them from
 * ObjectStore by the ids in their columns. Setters write through ObjectStore and then keep the
 * value, and getters pass the stored instance back to ObjectStore.Get on each read.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcGridPlacement : IfcObjectPlacement
    {
        private IfcVirtualGridIntersection refPlacementLocation;

        private IfcVirtualGridIntersection refPlacementRefDirection;

        public IfcVirtualGridIntersection PlacementLocation
        {
            get
            {
                if (refPlacementLocation == null)
                {
                    return null;
                } else return ObjectStore.Get<IfcVirtualGridIntersection>(refPlacementLocation);
            }
            set
            {
                // The id returned by SetInstanceAttribute is ignored here; the field keeps the
                // instance itself.
                ObjectStore.SetInstanceAttribute<IfcVirtualGridIntersection>(this, "PlacementLocation", value);
                this.refPlacementLocation = value;
            }
        }

        public IfcVirtualGridIntersection PlacementRefDirection
        {
            get
            {
                if (refPlacementRefDirection == null)
                {
                    return null;
                } else return ObjectStore.Get<IfcVirtualGridIntersection>(refPlacementRefDirection);
            }
            set
            {
                ObjectStore.SetInstanceAttribute<IfcVirtualGridIntersection>(this, "PlacementRefDirection", value);
                this.refPlacementRefDirection = value;
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // A DBNull column leaves the field null, so PlacementLocation returns null.
            long? _PlacementLocation = row.Field<long?>("PlacementLocation");
            if (_PlacementLocation != null) {
                refPlacementLocation = ObjectStore.Get<IfcVirtualGridIntersection>((int)_PlacementLocation);
            }

            long? _PlacementRefDirection = row.Field<long?>("PlacementRefDirection");
            if (_PlacementRefDirection != null) {
                refPlacementRefDirection = ObjectStore.Get<IfcVirtualGridIntersection>((int)_PlacementRefDirection);
            }

        }

    }


}
