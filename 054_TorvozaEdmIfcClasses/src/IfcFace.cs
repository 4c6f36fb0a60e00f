/*
 * Maps a face row onto IfcFace by keeping a handle to its bounds aggregate, which is taken from
 * the Bounds column and resolved again through ObjectStore each time Bounds is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFace : IfcTopologicalRepresentationItem
    {
        private EdmAggregate<IfcFaceBound> aggBounds;
        public EdmAggregate<IfcFaceBound> Bounds => aggBounds == null ? null : ObjectStore.Get<EdmAggregate<IfcFaceBound>>(aggBounds);
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iBounds = row.Field<int?>("Bounds");
            // If the Bounds column is null, aggBounds stays null, so the property returns null
            // rather than an empty aggregate.
            if (iBounds.HasValue) aggBounds = ObjectStore.Get<EdmAggregate<IfcFaceBound>>(iBounds.Value, false);
        }
    }
}
