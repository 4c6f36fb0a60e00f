/*
 * Loads building elements from DataRow rows. IfcElement reads a Tag string and twelve
 * relation-aggregate columns, each holding an integer id that ObjectStore.Get (with false) turns
 * into a stored reference. Each aggregate is exposed through a getter that resolves that reference
 * with ObjectStore.Get again, and a getter returns null when its column was null.
 * IfcBuildingElement and IfcBeam add no columns and just pass the row up, so a beam row must carry
 * every column IfcElement and its ancestors read.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;

    /// <summary>
    /// Implements IfcStructuralActivityAssignmentSelect and ISelectClass, so an element can be used
    /// wherever either of those select types is expected.
    /// </summary>
    public abstract class IfcElement : IfcProduct, IfcStructuralActivityAssignmentSelect, ISelectClass
    {
        /// <summary>
        /// Each invAgg field holds the stored reference to one aggregate of relationship objects
        /// for this element, and is null when its column was DBNull.
        /// </summary>
        private EdmAggregate<IfcRelConnectsStructuralElement> invAggHasStructuralMember;
        private EdmAggregate<IfcRelFillsElement> invAggFillsVoids;
        private EdmAggregate<IfcRelConnectsElements> invAggConnectedTo;
        private EdmAggregate<IfcRelCoversBldgElements> invAggHasCoverings;
        private EdmAggregate<IfcRelProjectsElement> invAggHasProjections;
        private EdmAggregate<IfcRelReferencedInSpatialStructure> invAggReferencedInStructures;
        private EdmAggregate<IfcRelConnectsPortToElement> invAggHasPorts;
        private EdmAggregate<IfcRelVoidsElement> invAggHasOpenings;
        private EdmAggregate<IfcRelConnectsWithRealizingElements> invAggIsConnectionRealization;
        private EdmAggregate<IfcRelSpaceBoundary> invAggProvidesBoundaries;
        /// <summary>
        /// Shares its element type with invAggConnectedTo but is filled from a different column, so
        /// the two must not be interchanged.
        /// </summary>
        private EdmAggregate<IfcRelConnectsElements> invAggConnectedFrom;
        private EdmAggregate<IfcRelContainedInSpatialStructure> invAggContainedInStructure;

        /// <summary>
        /// Filled from the Tag string column; Field&lt;string&gt; gives null for DBNull before the
        /// value reaches IfcIdentifier.
        /// </summary>
        public IfcIdentifier Tag
        {
            get;
            private set;
        }

        public EdmAggregate<IfcRelConnectsStructuralElement> HasStructuralMember
        {
            get
            {
                // Returns null rather than an empty aggregate when the column was null, so callers
                // must handle null separately from an aggregate with no members.
                if (invAggHasStructuralMember == null) { return null; }
                // The stored reference is passed back to ObjectStore to obtain the aggregate
                // handed to the caller; every other aggregate getter in this class follows the
                // same two steps.
                return ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralElement>>(invAggHasStructuralMember);
            }
        }

        public EdmAggregate<IfcRelFillsElement> FillsVoids
        {
            get
            {
                if (invAggFillsVoids == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelFillsElement>>(invAggFillsVoids);
            }
        }

        public EdmAggregate<IfcRelConnectsElements> ConnectedTo
        {
            get
            {
                // ConnectedTo and ConnectedFrom return the same aggregate type and differ only in
                // which column filled their field.
                if (invAggConnectedTo == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelConnectsElements>>(invAggConnectedTo);
            }
        }

        public EdmAggregate<IfcRelCoversBldgElements> HasCoverings
        {
            get
            {
                if (invAggHasCoverings == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelCoversBldgElements>>(invAggHasCoverings);
            }
        }

        public EdmAggregate<IfcRelProjectsElement> HasProjections
        {
            get
            {
                if (invAggHasProjections == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelProjectsElement>>(invAggHasProjections);
            }
        }

        public EdmAggregate<IfcRelReferencedInSpatialStructure> ReferencedInStructures
        {
            get
            {
                if (invAggReferencedInStructures == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelReferencedInSpatialStructure>>(invAggReferencedInStructures);
            }
        }

        public EdmAggregate<IfcRelConnectsPortToElement> HasPorts
        {
            get
            {
                if (invAggHasPorts == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelConnectsPortToElement>>(invAggHasPorts);
            }
        }

        public EdmAggregate<IfcRelVoidsElement> HasOpenings
        {
            get
            {
                if (invAggHasOpenings == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelVoidsElement>>(invAggHasOpenings);
            }
        }

        public EdmAggregate<IfcRelConnectsWithRealizingElements> IsConnectionRealization
        {
            get
            {
                if (invAggIsConnectionRealization == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelConnectsWithRealizingElements>>(invAggIsConnectionRealization);
            }
        }

        public EdmAggregate<IfcRelSpaceBoundary> ProvidesBoundaries
        {
            get
            {
                if (invAggProvidesBoundaries == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelSpaceBoundary>>(invAggProvidesBoundaries);
            }
        }

        public EdmAggregate<IfcRelConnectsElements> ConnectedFrom
        {
            get
            {
                if (invAggConnectedFrom == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelConnectsElements>>(invAggConnectedFrom);
            }
        }

        public EdmAggregate<IfcRelContainedInSpatialStructure> ContainedInStructure
        {
            get
            {
                if (invAggContainedInStructure == null) { return null; }
                return ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>(invAggContainedInStructure);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            // Ancestor columns are read before this level's, matching the order every override in
            // this hierarchy uses.
            base.LoadValues(row);

            this.Tag = row.Field<string>("Tag");
            // Each block reads its column twice, once to test for DBNull and once for the id;
            // adding a relation needs a field, a getter and a block here using the same column
            // name.
            if (row.Field<int?>("HasStructuralMember").HasValue)
            {
                this.invAggHasStructuralMember = ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralElement>>(row.Field<int?>("HasStructuralMember").Value, false);
            }
            if (row.Field<int?>("FillsVoids").HasValue)
            {
                this.invAggFillsVoids = ObjectStore.Get<EdmAggregate<IfcRelFillsElement>>(row.Field<int?>("FillsVoids").Value, false);
            }
            if (row.Field<int?>("ConnectedTo").HasValue)
            {
                this.invAggConnectedTo = ObjectStore.Get<EdmAggregate<IfcRelConnectsElements>>(row.Field<int?>("ConnectedTo").Value, false);
            }
            if (row.Field<int?>("HasCoverings").HasValue)
            {
                this.invAggHasCoverings = ObjectStore.Get<EdmAggregate<IfcRelCoversBldgElements>>(row.Field<int?>("HasCoverings").Value, false);
            }
            if (row.Field<int?>("HasProjections").HasValue)
            {
                this.invAggHasProjections = ObjectStore.Get<EdmAggregate<IfcRelProjectsElement>>(row.Field<int?>("HasProjections").Value, false);
            }
            if (row.Field<int?>("ReferencedInStructures").HasValue)
            {
                this.invAggReferencedInStructures = ObjectStore.Get<EdmAggregate<IfcRelReferencedInSpatialStructure>>(row.Field<int?>("ReferencedInStructures").Value, false);
            }
            if (row.Field<int?>("HasPorts").HasValue)
            {
                this.invAggHasPorts = ObjectStore.Get<EdmAggregate<IfcRelConnectsPortToElement>>(row.Field<int?>("HasPorts").Value, false);
            }
            if (row.Field<int?>("HasOpenings").HasValue)
            {
                this.invAggHasOpenings = ObjectStore.Get<EdmAggregate<IfcRelVoidsElement>>(row.Field<int?>("HasOpenings").Value, false);
            }
            if (row.Field<int?>("IsConnectionRealization").HasValue)
            {
                this.invAggIsConnectionRealization = ObjectStore.Get<EdmAggregate<IfcRelConnectsWithRealizingElements>>(row.Field<int?>("IsConnectionRealization").Value, false);
            }
            if (row.Field<int?>("ProvidesBoundaries").HasValue)
            {
                this.invAggProvidesBoundaries = ObjectStore.Get<EdmAggregate<IfcRelSpaceBoundary>>(row.Field<int?>("ProvidesBoundaries").Value, false);
            }
            if (row.Field<int?>("ConnectedFrom").HasValue)
            {
                // Read from the ConnectedFrom column into its own field, separate from ConnectedTo
                // above even though both hold IfcRelConnectsElements aggregates.
                this.invAggConnectedFrom = ObjectStore.Get<EdmAggregate<IfcRelConnectsElements>>(row.Field<int?>("ConnectedFrom").Value, false);
            }
            if (row.Field<int?>("ContainedInStructure").HasValue)
            {
                this.invAggContainedInStructure = ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>(row.Field<int?>("ContainedInStructure").Value, false);
            }
        }
    }

    /// <summary>
    /// Abstract layer adding no columns; its override only forwards the row so the IfcElement
    /// loading still runs for every subclass.
    /// </summary>
    public abstract class IfcBuildingElement : IfcElement
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }

    /// <summary>
    /// Concrete beam element; every field it exposes is read by IfcElement and its ancestors.
    /// </summary>
    public class IfcBeam : IfcBuildingElement
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
