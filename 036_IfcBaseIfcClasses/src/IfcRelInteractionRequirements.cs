/*
 * Describes the interaction between two space programs, with optional counts and ratings. The two
 * numeric values live in the Attributes dictionary and are cast on each read. The location is kept
 * as an Unknown id handle and resolved on demand. The two space programs are held as objects and
 * fetched eagerly when a row is loaded. Setters register each change with ObjectStore before they
 * update their field.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelInteractionRequirements : IfcRelConnects
    {

        /// <summary>
        /// A wrapped id for the location. It is null until set or loaded.
        /// </summary>
        private Unknown refLocationOfInteraction;

        /// <summary>
        /// Holds the related space program object directly, not an id wrapper.
        /// </summary>
        private IfcSpaceProgram refRelatedSpaceProgram;

        /// <summary>
        /// Holds the relating space program object directly. It is filled by the setter or by an
        /// eager lookup in LoadValues.
        /// </summary>
        private IfcSpaceProgram refRelatingSpaceProgram;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcCountMeasure DailyInteraction
        {
            get
            {
                // The entry must be a boxed int or null. A boxed long or double would make the
                // int? cast throw.
                return (IfcCountMeasure)((int?)Attributes["DailyInteraction"]);
            }
            set
            {
                // The value is stored as int? so that the getter's cast reads it back.
                SetAttribute("DailyInteraction", (int?)value);
            }
        }

        public IfcNormalisedRatioMeasure ImportanceRating
        {
            get
            {
                // The entry must be a boxed double or null. Any other boxed numeric type throws on
                // this cast.
                return (IfcNormalisedRatioMeasure)((double?)Attributes["ImportanceRating"]);
            }
            set
            {
                SetAttribute("ImportanceRating", (double?)value);
            }
        }

        public IfcSpatialStructureElement LocationOfInteraction
        {
            get
            {
                // Returns null before the first set or load. Afterwards, every read is delegated
                // to ObjectStore.
                if(refLocationOfInteraction == null)
                    return null;

                return ObjectStore.Get<IfcSpatialStructureElement>(refLocationOfInteraction);
            }
            set
            {
                // The store's id is narrowed to int and wrapped, which replaces the previous
                // handle.
                long id = ObjectStore.SetInstanceAttribute<IfcSpatialStructureElement>(this, "LocationOfInteraction", value);
                refLocationOfInteraction = new Unknown((int)id);
            }
        }

        public IfcSpaceProgram RelatedSpaceProgram
        {
            get
            {
                // Returns null if nothing is held. Otherwise the held object is passed to
                // ObjectStore.Get.
                if(refRelatedSpaceProgram == null)
                    return null;

                return ObjectStore.Get<IfcSpaceProgram>(refRelatedSpaceProgram);
            }
            set
            {
                // The id returned by the store is not kept, because the field stores the value
                // itself.
                ObjectStore.SetInstanceAttribute<IfcSpaceProgram>(this, "RelatedSpaceProgram", value);
                refRelatedSpaceProgram = value;
            }
        }

        public IfcSpaceProgram RelatingSpaceProgram
        {
            get
            {
                if(refRelatingSpaceProgram == null)
                    return null;

                return ObjectStore.Get<IfcSpaceProgram>(refRelatingSpaceProgram);
            }
            set
            {
                // As with RelatedSpaceProgram, the returned id is discarded and the object is
                // kept.
                ObjectStore.SetInstanceAttribute<IfcSpaceProgram>(this, "RelatingSpaceProgram", value);
                refRelatingSpaceProgram = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // The base loader runs first. The three columns below are then each skipped when null.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("LocationOfInteraction");
            // Only the id is wrapped here. The location is looked up in the getter.
            if(instanceId.HasValue)
                refLocationOfInteraction = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedSpaceProgram");
            // Resolved now by id, because this field holds the object.
            if(instanceId.HasValue)
                refRelatedSpaceProgram = ObjectStore.Get<IfcSpaceProgram>((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatingSpaceProgram");
            // Also resolved at load time, in the same way as RelatedSpaceProgram.
            if(instanceId.HasValue)
                refRelatingSpaceProgram = ObjectStore.Get<IfcSpaceProgram>((int)instanceId.Value);

        }

    }

}
