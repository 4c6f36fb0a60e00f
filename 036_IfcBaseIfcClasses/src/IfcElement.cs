/*
 * Maps a building element onto a Tag value and twelve inverse relationship lists read from a
 * database row. Tag lives in the inherited Attributes dictionary and is written through
 * SetAttribute, while each relationship list is cached in a private Aggregate field. LoadValues
 * fills those fields from the row's id columns via ObjectStore, after the base class has done its
 * own loading. The matching properties then pass the cached aggregates back through
 * ObjectStore.Get. None of the twelve relationship properties has a setter, so LoadValues is the
 * only place in this class that assigns them.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    /// <summary>
    /// Abstract, so only subclasses such as IfcElementAssembly are created. Implementing
    /// IfcStructuralActivityAssignmentSelect lets any element be used wherever that select type is
    /// accepted.
    /// </summary>
    public abstract class IfcElement : IfcProduct, IfcStructuralActivityAssignmentSelect
    {
        /// <summary>
        /// Each of these fields stays null until LoadValues finds a non-null id in the row column
        /// of the same name. A null field makes the matching property return null, not an empty
        /// aggregate.
        /// </summary>
        private Aggregate<IfcRelConnectsStructuralElement> invAggHasStructuralMember;
        private Aggregate<IfcRelFillsElement> invAggFillsVoids;
        private Aggregate<IfcRelConnectsElements> invAggConnectedTo;
        private Aggregate<IfcRelCoversBldgElements> invAggHasCoverings;
        private Aggregate<IfcRelProjectsElement> invAggHasProjections;
        private Aggregate<IfcRelReferencedInSpatialStructure> invAggReferencedInStructures;
        private Aggregate<IfcRelConnectsPortToElement> invAggHasPorts;
        private Aggregate<IfcRelVoidsElement> invAggHasOpenings;
        private Aggregate<IfcRelConnectsWithRealizingElements> invAggIsConnectionRealization;
        private Aggregate<IfcRelSpaceBoundary> invAggProvidesBoundaries;
        /// <summary>
        /// Has the same aggregate type as invAggConnectedTo but is loaded from its own
        /// ConnectedFrom column, so the two directions are held apart.
        /// </summary>
        private Aggregate<IfcRelConnectsElements> invAggConnectedFrom;
        private Aggregate<IfcRelContainedInSpatialStructure> invAggContainedInStructure;

        /// <summary>
        /// The getter casts the raw attribute to string. A null entry passes that cast and becomes
        /// whatever the IfcIdentifier conversion makes of null, while a stored value of any other
        /// type throws InvalidCastException.
        /// </summary>
        public IfcIdentifier Tag
        {
            get
            {
                return ((IfcIdentifier)(((string)(this.Attributes["Tag"]))));
            }
            set
            {
                // Storing the string form keeps the getter's string cast valid when the value is
                // read back.
                this.SetAttribute("Tag", ((string)(value)));
            }
        }

        public Aggregate<IfcRelConnectsStructuralElement> HasStructuralMember
        {
            get
            {
                // A null field means the row gave no id for this relationship, so null is returned
                // without asking the store.
                if ((this.invAggHasStructuralMember == null))
                {
                    return null;
                }
                else
                {
                    // The cached aggregate goes back through ObjectStore.Get as an IInstance, so
                    // callers receive the store's result for that instance, not the field
                    // directly.
                    return ObjectStore.Get<Aggregate<IfcRelConnectsStructuralElement>>(((IInstance)(this.invAggHasStructuralMember)));
                }
            }
        }

        public Aggregate<IfcRelFillsElement> FillsVoids
        {
            get
            {
                if ((this.invAggFillsVoids == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelFillsElement>>(((IInstance)(this.invAggFillsVoids)));
                }
            }
        }

        /// <summary>
        /// Follows the same null check and store lookup as HasStructuralMember, but reads only the
        /// ConnectedTo field.
        /// </summary>
        public Aggregate<IfcRelConnectsElements> ConnectedTo
        {
            get
            {
                if ((this.invAggConnectedTo == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelConnectsElements>>(((IInstance)(this.invAggConnectedTo)));
                }
            }
        }

        public Aggregate<IfcRelCoversBldgElements> HasCoverings
        {
            get
            {
                if ((this.invAggHasCoverings == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelCoversBldgElements>>(((IInstance)(this.invAggHasCoverings)));
                }
            }
        }

        public Aggregate<IfcRelProjectsElement> HasProjections
        {
            get
            {
                if ((this.invAggHasProjections == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelProjectsElement>>(((IInstance)(this.invAggHasProjections)));
                }
            }
        }

        public Aggregate<IfcRelReferencedInSpatialStructure> ReferencedInStructures
        {
            get
            {
                if ((this.invAggReferencedInStructures == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelReferencedInSpatialStructure>>(((IInstance)(this.invAggReferencedInStructures)));
                }
            }
        }

        public Aggregate<IfcRelConnectsPortToElement> HasPorts
        {
            get
            {
                if ((this.invAggHasPorts == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelConnectsPortToElement>>(((IInstance)(this.invAggHasPorts)));
                }
            }
        }

        public Aggregate<IfcRelVoidsElement> HasOpenings
        {
            get
            {
                if ((this.invAggHasOpenings == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelVoidsElement>>(((IInstance)(this.invAggHasOpenings)));
                }
            }
        }

        public Aggregate<IfcRelConnectsWithRealizingElements> IsConnectionRealization
        {
            get
            {
                if ((this.invAggIsConnectionRealization == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelConnectsWithRealizingElements>>(((IInstance)(this.invAggIsConnectionRealization)));
                }
            }
        }

        public Aggregate<IfcRelSpaceBoundary> ProvidesBoundaries
        {
            get
            {
                if ((this.invAggProvidesBoundaries == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelSpaceBoundary>>(((IInstance)(this.invAggProvidesBoundaries)));
                }
            }
        }

        /// <summary>
        /// Mirrors ConnectedTo but reads the separately loaded ConnectedFrom field.
        /// </summary>
        public Aggregate<IfcRelConnectsElements> ConnectedFrom
        {
            get
            {
                if ((this.invAggConnectedFrom == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelConnectsElements>>(((IInstance)(this.invAggConnectedFrom)));
                }
            }
        }

        public Aggregate<IfcRelContainedInSpatialStructure> ContainedInStructure
        {
            get
            {
                if ((this.invAggContainedInStructure == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>(((IInstance)(this.invAggContainedInStructure)));
                }
            }
        }

        /// <summary>
        /// Inherited columns are read first. Then each of the twelve relationship columns is read
        /// as a nullable id and, when it is present, resolved through ObjectStore into the cached
        /// field. A DBNull column leaves its field untouched, so an element loaded from a row with
        /// no relationships returns null from every relationship property. row.Field throws
        /// ArgumentException if the table lacks any of these column names.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // Runs before the relationship columns so the base class's own loading is done first.
            // Dropping this call would skip it entirely.
            base.LoadValues(row);
            // Field<long?> maps DBNull to null, which is how an absent relationship is detected
            // here.
            long? tempHasStructuralMember = row.Field<long?>("HasStructuralMember");
            // Only a present id leads to a store lookup, so a row can omit any subset of
            // relationships.
            if (tempHasStructuralMember.HasValue)
            {
                // The id is narrowed to int and widened back to long before the lookup. For
                // example, a column value of 42 becomes Get(42L, false, null).
                this.invAggHasStructuralMember = ObjectStore.Get<Aggregate<IfcRelConnectsStructuralElement>>(((long)(((int)(tempHasStructuralMember.Value)))), false, null);
            }
            long? tempFillsVoids = row.Field<long?>("FillsVoids");
            if (tempFillsVoids.HasValue)
            {
                this.invAggFillsVoids = ObjectStore.Get<Aggregate<IfcRelFillsElement>>(((long)(((int)(tempFillsVoids.Value)))), false, null);
            }
            long? tempConnectedTo = row.Field<long?>("ConnectedTo");
            if (tempConnectedTo.HasValue)
            {
                this.invAggConnectedTo = ObjectStore.Get<Aggregate<IfcRelConnectsElements>>(((long)(((int)(tempConnectedTo.Value)))), false, null);
            }
            long? tempHasCoverings = row.Field<long?>("HasCoverings");
            if (tempHasCoverings.HasValue)
            {
                this.invAggHasCoverings = ObjectStore.Get<Aggregate<IfcRelCoversBldgElements>>(((long)(((int)(tempHasCoverings.Value)))), false, null);
            }
            long? tempHasProjections = row.Field<long?>("HasProjections");
            if (tempHasProjections.HasValue)
            {
                this.invAggHasProjections = ObjectStore.Get<Aggregate<IfcRelProjectsElement>>(((long)(((int)(tempHasProjections.Value)))), false, null);
            }
            long? tempReferencedInStructures = row.Field<long?>("ReferencedInStructures");
            if (tempReferencedInStructures.HasValue)
            {
                this.invAggReferencedInStructures = ObjectStore.Get<Aggregate<IfcRelReferencedInSpatialStructure>>(((long)(((int)(tempReferencedInStructures.Value)))), false, null);
            }
            long? tempHasPorts = row.Field<long?>("HasPorts");
            if (tempHasPorts.HasValue)
            {
                this.invAggHasPorts = ObjectStore.Get<Aggregate<IfcRelConnectsPortToElement>>(((long)(((int)(tempHasPorts.Value)))), false, null);
            }
            long? tempHasOpenings = row.Field<long?>("HasOpenings");
            if (tempHasOpenings.HasValue)
            {
                this.invAggHasOpenings = ObjectStore.Get<Aggregate<IfcRelVoidsElement>>(((long)(((int)(tempHasOpenings.Value)))), false, null);
            }
            long? tempIsConnectionRealization = row.Field<long?>("IsConnectionRealization");
            if (tempIsConnectionRealization.HasValue)
            {
                this.invAggIsConnectionRealization = ObjectStore.Get<Aggregate<IfcRelConnectsWithRealizingElements>>(((long)(((int)(tempIsConnectionRealization.Value)))), false, null);
            }
            long? tempProvidesBoundaries = row.Field<long?>("ProvidesBoundaries");
            if (tempProvidesBoundaries.HasValue)
            {
                this.invAggProvidesBoundaries = ObjectStore.Get<Aggregate<IfcRelSpaceBoundary>>(((long)(((int)(tempProvidesBoundaries.Value)))), false, null);
            }
            long? tempConnectedFrom = row.Field<long?>("ConnectedFrom");
            if (tempConnectedFrom.HasValue)
            {
                this.invAggConnectedFrom = ObjectStore.Get<Aggregate<IfcRelConnectsElements>>(((long)(((int)(tempConnectedFrom.Value)))), false, null);
            }
            long? tempContainedInStructure = row.Field<long?>("ContainedInStructure");
            if (tempContainedInStructure.HasValue)
            {
                // Last relationship column. Adding another inverse list means a field, a read-only
                // property and one more block here that reads a column of the same name.
                this.invAggContainedInStructure = ObjectStore.Get<Aggregate<IfcRelContainedInSpatialStructure>>(((long)(((int)(tempContainedInStructure.Value)))), false, null);
            }
        }
    }
}
