/*
 * Maps a relationship row that joins a structural member to a structural connection onto typed
 * properties backed by ObjectStore. Four of the references are kept as Unknown handles built from
 * instance ids. ConditionCoordinateSystem instead keeps the IfcAxis2Placement3D object itself.
 * Each setter writes the change into ObjectStore before it updates its local field, and each
 * getter passes that field to ObjectStore.Get<T>. LoadValues runs the base loader and then fills
 * these fields from nullable id columns of a DataRow.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelConnectsStructuralMember : IfcRelConnects
    {

        /// <summary>
        /// Holds an Unknown wrapped around the member's instance id, not the member. It stays null
        /// until the setter runs or a row with a non-null RelatingStructuralMember column is
        /// loaded.
        /// </summary>
        private Unknown refRelatingStructuralMember;

        private Unknown refRelatedStructuralConnection;

        private Unknown refAppliedCondition;

        private Unknown refAdditionalConditions;

        /// <summary>
        /// This field keeps the object reference, unlike the Unknown fields above. So LoadValues
        /// fetches the placement at load time and the setter stores the value it is given.
        /// </summary>
        private IfcAxis2Placement3D refConditionCoordinateSystem;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcLengthMeasure SupportedLength
        {
            get
            {
                // The stored attribute must be a boxed double or null, or the cast to double?
                // throws. A null entry reaches the IfcLengthMeasure conversion as a null double?.
                return (IfcLengthMeasure)((double?)Attributes["SupportedLength"]);
            }
            set
            {
                SetAttribute("SupportedLength", (double?)value);
            }
        }

        public IfcStructuralMember RelatingStructuralMember
        {
            get
            {
                // The field is null only before any set or load. The setter always stores a new
                // Unknown, so after one set every read goes to ObjectStore.Get.
                if(refRelatingStructuralMember == null)
                    return null;

                return ObjectStore.Get<IfcStructuralMember>(refRelatingStructuralMember);
            }
            set
            {
                // SetInstanceAttribute records the reference in the store and returns an id. That
                // id is narrowed to int before wrapping, the same form LoadValues builds from the
                // row.
                long id = ObjectStore.SetInstanceAttribute<IfcStructuralMember>(this, "RelatingStructuralMember", value);
                refRelatingStructuralMember = new Unknown((int)id);
            }
        }

        public IfcStructuralConnection RelatedStructuralConnection
        {
            get
            {
                if(refRelatedStructuralConnection == null)
                    return null;

                return ObjectStore.Get<IfcStructuralConnection>(refRelatedStructuralConnection);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcStructuralConnection>(this, "RelatedStructuralConnection", value);
                refRelatedStructuralConnection = new Unknown((int)id);
            }
        }

        public IfcBoundaryCondition AppliedCondition
        {
            get
            {
                if(refAppliedCondition == null)
                    return null;

                return ObjectStore.Get<IfcBoundaryCondition>(refAppliedCondition);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcBoundaryCondition>(this, "AppliedCondition", value);
                refAppliedCondition = new Unknown((int)id);
            }
        }

        public IfcStructuralConnectionCondition AdditionalConditions
        {
            get
            {
                if(refAdditionalConditions == null)
                    return null;

                return ObjectStore.Get<IfcStructuralConnectionCondition>(refAdditionalConditions);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcStructuralConnectionCondition>(this, "AdditionalConditions", value);
                refAdditionalConditions = new Unknown((int)id);
            }
        }

        public IfcAxis2Placement3D ConditionCoordinateSystem
        {
            get
            {
                if(refConditionCoordinateSystem == null)
                    return null;

                return ObjectStore.Get<IfcAxis2Placement3D>(refConditionCoordinateSystem);
            }
            set
            {
                // The id returned by the store is not kept here, because the field holds the
                // placement object itself.
                ObjectStore.SetInstanceAttribute<IfcAxis2Placement3D>(this, "ConditionCoordinateSystem", value);
                refConditionCoordinateSystem = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // The base columns are loaded first, so inherited state is in place before this
            // class's own columns are read.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingStructuralMember");
            // A null column skips the assignment and leaves the field as it was, so an instance
            // loaded twice keeps any earlier handle.
            if(instanceId.HasValue)
                refRelatingStructuralMember = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedStructuralConnection");
            if(instanceId.HasValue)
                refRelatedStructuralConnection = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("AppliedCondition");
            if(instanceId.HasValue)
                refAppliedCondition = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("AdditionalConditions");
            if(instanceId.HasValue)
                refAdditionalConditions = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("ConditionCoordinateSystem");
            // This reference is resolved now through ObjectStore, unlike the handles above,
            // because the field stores the object rather than an id wrapper.
            if(instanceId.HasValue)
                refConditionCoordinateSystem = ObjectStore.Get<IfcAxis2Placement3D>((int)instanceId.Value);

        }

    }

}
