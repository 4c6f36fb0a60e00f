using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcApproval, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcApproval : EdmInstance
    {

        /// <summary>
        /// All three relations are inverses read from their own columns. Each stays null when its
        /// column is null.
        /// </summary>
        private EdmAggregate<IfcApprovalActorRelationship> invAggActors;
        private EdmAggregate<IfcApprovalRelationship> invAggIsRelatedWith;
        private EdmAggregate<IfcApprovalRelationship> invAggRelates;
        


        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcText"/> Description.
        /// </summary>
        public IfcText Description { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> ApprovalStatus.
        /// </summary>
        public IfcLabel ApprovalStatus { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> ApprovalLevel.
        /// </summary>
        public IfcLabel ApprovalLevel { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcText"/> ApprovalQualifier.
        /// </summary>
        public IfcText ApprovalQualifier { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> Name.
        /// </summary>
        public IfcLabel Name { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcIdentifier"/> Identifier.
        /// </summary>
        public IfcIdentifier Identifier { get; private set; }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApproval inverse relation Actors, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcApprovalActorRelationship> Actors
        {
            get
            {
                if (invAggActors != null)
                {
                    // Every read resolves the stored aggregate through ObjectStore again.
                    return ObjectStore.Get<EdmAggregate<IfcApprovalActorRelationship>>(invAggActors);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApproval inverse relation IsRelatedWith, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcApprovalRelationship> IsRelatedWith
        {
            get
            {
                if (invAggIsRelatedWith != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcApprovalRelationship>>(invAggIsRelatedWith);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApproval inverse relation Relates, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcApprovalRelationship> Relates
        {
            get
            {
                if (invAggRelates != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcApprovalRelationship>>(invAggRelates);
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

            // The six text values are copied straight from the row. This override does not call
            // base.LoadValues.
            Description = (IfcText)row.Field<string>("Description");
            ApprovalStatus = (IfcLabel)row.Field<string>("ApprovalStatus");
            ApprovalLevel = (IfcLabel)row.Field<string>("ApprovalLevel");
            ApprovalQualifier = (IfcText)row.Field<string>("ApprovalQualifier");
            Name = (IfcLabel)row.Field<string>("Name");
            Identifier = (IfcIdentifier)row.Field<string>("Identifier");

            //✢AttributeInitialization

            //INVERSE attribute Actors
            {
                // A null column means no actor relationships, and Actors then returns null.
                int? t = row.Field<int?>("Actors");
                if (t != null)
                    invAggActors = ObjectStore.Get<EdmAggregate<IfcApprovalActorRelationship>>((int)t, false);
            }

            //INVERSE attribute IsRelatedWith
            {
                // IsRelatedWith and Relates share an element type, so swapping these columns would
                // reverse the direction of the relationship silently.
                int? t = row.Field<int?>("IsRelatedWith");
                if(t != null)
                    invAggIsRelatedWith = ObjectStore.Get<EdmAggregate<IfcApprovalRelationship>>((int)t, false);
            }

            //INVERSE attribute Relates
            {
                int? t = row.Field<int?>("Relates");
                if(t != null)
                    invAggRelates = ObjectStore.Get<EdmAggregate<IfcApprovalRelationship>>((int)t, false);
            }
        }
    }
}
