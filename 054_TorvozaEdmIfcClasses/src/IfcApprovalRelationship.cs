using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcApprovalRelationship, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcApprovalRelationship : EdmInstance
    {
        /// <summary>
        /// Related and Relating both point to IfcApproval, and only the column name tells them
        /// apart.
        /// </summary>
        private IfcApproval refRelatedApproval;
        private IfcApproval refRelatingApproval;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcText"/> Description.
        /// </summary>
        public IfcText Description { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> Name.
        /// </summary>
        public IfcLabel Name { get; private set; }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApprovalRelationship attribute RelatedApproval, semantical definition see IFC documentation.
        /// </summary>
        public IfcApproval RelatedApproval
        {
            get
            {
                if (refRelatedApproval != null)
                {
                    return ObjectStore.Get<IfcApproval>(refRelatedApproval);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApprovalRelationship attribute RelatingApproval, semantical definition see IFC documentation.
        /// </summary>
        public IfcApproval RelatingApproval
        {
            get
            {
                if (refRelatingApproval != null)
                {
                    return ObjectStore.Get<IfcApproval>(refRelatingApproval);
                }
                return null;
            }
        }

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {

            // This override does not call base.LoadValues, so Description and Name come only from
            // this row.
            Description = (IfcText)row.Field<string>("Description");
            Name = (IfcLabel)row.Field<string>("Name");

            //✢AttributeInitialization

            //Attribute RelatedApproval
            {
                // Each side of the relationship is loaded independently, so either one can be null
                // while the other is set.
                int? t = row.Field<int?>("RelatedApproval");
                if (t != null)
                    //non base type
                    refRelatedApproval = ObjectStore.Get<IfcApproval>((int)t, false);
            }

            //Attribute RelatingApproval
            {
                // Swapping this column with RelatedApproval would reverse the relationship without
                // any error.
                int? t = row.Field<int?>("RelatingApproval");
                if (t != null)
                    //non base type
                    refRelatingApproval = ObjectStore.Get<IfcApproval>((int)t, false);
            }
        }
    }
}
