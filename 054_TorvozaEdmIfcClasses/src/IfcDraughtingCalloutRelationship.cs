/*
 * Base relationship between two draughting callouts. It loads a name, a description and two
 * optional callout ids from its row without calling a base LoadValues.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDraughtingCalloutRelationship : EdmInstance
    {
        /// <summary>
        /// Callout links are kept as EdmUnknown wrappers around the raw id rather than as objects
        /// fetched at load. The getters ask ObjectStore for an IfcDraughtingCallout from that
        /// wrapper on each read.
        /// </summary>
        private EdmUnknown refRelatingDraughtingCallout;
        private EdmUnknown refRelatedDraughtingCallout;

        public IfcLabel Name { get; private set; }
        public IfcText Description { get; private set; }
        public IfcDraughtingCallout RelatingDraughtingCallout { get { return refRelatingDraughtingCallout == null ? null : ObjectStore.Get<IfcDraughtingCallout>(refRelatingDraughtingCallout); } }
        public IfcDraughtingCallout RelatedDraughtingCallout { get { return refRelatedDraughtingCallout == null ? null : ObjectStore.Get<IfcDraughtingCallout>(refRelatedDraughtingCallout); } }


        protected override void LoadValues(DataRow row)
        {
            Name = row.Field<string>("Name");
            Description = row.Field<string>("Description");
            var refRelatingDraughtingCallout_Id = row.Field<int?>("RelatingDraughtingCallout");

            // Only the id is captured here, and no ObjectStore call happens during loading.
            if (refRelatingDraughtingCallout_Id.HasValue)
                refRelatingDraughtingCallout = new EdmUnknown(refRelatingDraughtingCallout_Id.Value);

            var refRelatedDraughtingCallout_Id = row.Field<int?>("RelatedDraughtingCallout");

            if (refRelatedDraughtingCallout_Id.HasValue)
                refRelatedDraughtingCallout = new EdmUnknown(refRelatedDraughtingCallout_Id.Value);
        }
    }
}
