using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity representation for ClassificationItem</summary>
    /// <remarks>ClassificationItem</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcClassificationItem : EdmInstance
    {
        #region Attributes
        /// <summary>ATTRIBUTES DEFINITION (IfcItem): THE TITLE OF A CLASSIFICATION ITEM.</summary>
        /// <remarks>Title</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLabel)</developers>
        public IfcLabel Title { get; private set; }
        #endregion Attributes

        #region RefAttributes
        /// <remarks>Notation</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationNotationFacet)</developers>
        private IfcClassificationNotationFacet refNotation;
		/// <remarks>ItemOf</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassification)</developers>
        private IfcClassification refItemOf;
        #endregion RefAttributes
        
        #region InvAttributes
        /// <remarks>IsClassifiedItemIn</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationItemRelationship)</developers>
        private EdmAggregate<IfcClassificationItemRelationship> invAggIsClassifiedItemIn;
		/// <remarks>IsClassifyingItemIn</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationItemRelationship)</developers>
        private EdmAggregate<IfcClassificationItemRelationship> invAggIsClassifyingItemIn;
        #endregion InvAttributes

        #region Properties
        /// <summary>ATTRIBUTES DEFINITION (IfcItem): THE NOTATION THAT LOCATES THE ITEM WITHIN A CLASSIFICATION SYSTEM.</summary>
        /// <remarks>Notation</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationNotationFacet)</developers>
        public IfcClassificationNotationFacet Notation
        {
            // The notation facet is resolved from the store on each read; an empty column gives
            // null.
            get { return refNotation == null ? null : ObjectStore.Get<IfcClassificationNotationFacet>(refNotation); }
        }
		/// <summary>ATTRIBUTES DEFINITION (IfcItem): THE CLASSIFICATION TO WHICH THE CLASSIFICATION ITEM BELONGS.</summary>
        /// <remarks>ItemOf</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassification)</developers>
        public IfcClassification ItemOf
        {
            // ItemOf is the forward reference to the classification, which also lists this item
            // through its inverse Contains aggregate.
            get { return refItemOf == null ? null : ObjectStore.Get<IfcClassification>(refItemOf); }
        }
        /// <summary>INVERSE</summary>
        /// <remarks>IsClassifiedItemIn</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationItemRelationship)</developers>
        public EdmAggregate<IfcClassificationItemRelationship> IsClassifiedItemIn
        {
            // Both inverse lists have the same element type, so they must not be swapped; null
            // means no aggregate id was in the row.
            get { return invAggIsClassifiedItemIn == null ? null : ObjectStore.Get<EdmAggregate<IfcClassificationItemRelationship>>(invAggIsClassifiedItemIn); }
        }
		/// <summary>INVERSE</summary>
        /// <remarks>IsClassifyingItemIn</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationItemRelationship)</developers>
        public EdmAggregate<IfcClassificationItemRelationship> IsClassifyingItemIn
        {
            get { return invAggIsClassifyingItemIn == null ? null : ObjectStore.Get<EdmAggregate<IfcClassificationItemRelationship>>(invAggIsClassifyingItemIn); }
        }
        #endregion lnvProperties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // This class derives directly from EdmInstance, so no base loader is called, and a
            // null title stays null.
            Title = (IfcLabel)row.Field<string>("Title");
            int? refVal;
            // One variable is reused for all four references, and each value is checked for null
            // before the store is called.
            refVal = row.Field<int?>("Notation");
            if (refVal != null)
            {
                refNotation = ObjectStore.Get<IfcClassificationNotationFacet>(refVal.Value, false);
            }
            refVal = row.Field<int?>("ItemOf");
            if (refVal != null)
            {
                // Only the classification reference is stored here; it is resolved when ItemOf is
                // read.
                refItemOf = ObjectStore.Get<IfcClassification>(refVal.Value, false);
            }
            // The two relationship aggregates come from separate columns with the same type, so
            // their column names must stay matched to the fields they fill.
            refVal = row.Field<int?>("IsClassifiedItemIn");
            if (refVal != null)
            {
                invAggIsClassifiedItemIn = ObjectStore.Get<EdmAggregate<IfcClassificationItemRelationship>>(refVal.Value, false);
            }
            refVal = row.Field<int?>("IsClassifyingItemIn");
            if (refVal != null)
            {
                // Only the aggregate reference is recorded here; its items are fetched from the
                // store when IsClassifyingItemIn is read.
                invAggIsClassifyingItemIn = ObjectStore.Get<EdmAggregate<IfcClassificationItemRelationship>>(refVal.Value, false);
            }

        }
        #endregion Methods
    }
}
