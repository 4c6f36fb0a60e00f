using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The IfcApprovalRelationship is a generalization of a relationship definition to related one IfcApproval to another.
    ///</para> 
    ///</summary>
    public class IfcApprovalRelationship : Instance
    {
        /// <summary>
        /// <para>
        /// An optionally given description of the relationship between RelatingApproval and RelatedApproval.
        /// </para> 
        /// HISTORY: New attribute in IFC2x4.
        /// </summary>
        public IfcText Description { get { return (IfcText)(string)Attributes["Description"]; } set { SetAttribute(@"Description", (string)value); } }

        /// <summary>
        /// <para>
        /// The user assigned, commonly used name, which may be given for the relationship between the two Pset definitions. No standard, however, is given for this name.
        /// </para> 
        /// HISTORY: New attribute in IFC2x4.
        /// </summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute(@"Name", (string)value); } }

        /// <summary>
        /// <para>
        /// This is the object having the first role in the approval relationship - the actual approval object.
        /// </para> 
        /// HISTORY: New attribute in IFC2x4.
        /// </summary>
        public IfcApproval RelatedApproval
        {
            // The getter re-fetches through the object store on every read rather than returning
            // the cached field, so callers see the store's current instance for that reference.
            get
            {
                // An unset or unloaded reference yields null without touching the store.
                if (refRelatedApproval == null) return null;
                return ObjectStore.Get<IfcApproval>((IInstance)refRelatedApproval);
            }
            set
            {
                // The store is written before the field is cached, so if the store call throws,
                // the cached reference keeps its previous value.
                ObjectStore.SetInstanceAttribute(this, @"RelatedApproval", value);
                refRelatedApproval = value;
            }
        }
        private IfcApproval refRelatedApproval;
        /// <summary>
        /// <para>
        /// This is the object having the second role in the approval relationship - presently the definition object for the approval.
        /// </para> 
        /// HISTORY: New attribute in IFC2x4.
        /// </summary>
        public IfcApproval RelatingApproval
        {
            get
            {
                if (refRelatingApproval == null) return null;
                return ObjectStore.Get<IfcApproval>((IInstance)refRelatingApproval);
            }
            set
            {
                ObjectStore.SetInstanceAttribute(this, @"RelatingApproval", value);
                refRelatingApproval = value;
            }
        }
        private IfcApproval refRelatingApproval;

        /// <summary>
        /// Only the two reference columns are read here; Description and Name are served from
        /// Attributes and need no loading step.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            long? valRelatedApproval = row.Field<long?>("RelatedApproval");
            // Stored ids arrive as long and are narrowed to int, so an id above int.MaxValue wraps
            // without an error in an unchecked context. A null column leaves the field unchanged.
            if (valRelatedApproval.HasValue) refRelatedApproval = ObjectStore.Get<IfcApproval>((int)valRelatedApproval.Value);
            long? valRelatingApproval = row.Field<long?>("RelatingApproval");
            if (valRelatingApproval.HasValue) refRelatingApproval = ObjectStore.Get<IfcApproval>((int)valRelatingApproval.Value);
        }
    }
}
