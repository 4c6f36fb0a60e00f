using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcDraughtingCallout, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcDraughtingCallout : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// Each field is set only when its column is non-null, so a null field means the row held
        /// no reference, and the matching property then returns null.
        /// </summary>
        private EdmAggregate<IfcDraughtingCalloutElement> aggContents;
        private EdmAggregate<IfcDraughtingCalloutRelationship> invAggIsRelatedFromCallout;
        private EdmAggregate<IfcDraughtingCalloutRelationship> invAggIsRelatedToCallout;
        

        /// <summary>
        /// Represents an EXPRESS declaration of IfcDraughtingCallout attribute Contents, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcDraughtingCalloutElement> Contents
        {
            get
            {
                // Every read goes back through ObjectStore.Get with the handle stored at load
                // time. The property never hands out the field itself.
                if (aggContents != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcDraughtingCalloutElement>>(aggContents);
                }

                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcDraughtingCallout inverse relation IsRelatedFromCallout, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcDraughtingCalloutRelationship> IsRelatedFromCallout
        {
            get
            {
                if (invAggIsRelatedFromCallout != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcDraughtingCalloutRelationship>>(invAggIsRelatedFromCallout);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcDraughtingCallout inverse relation IsRelatedToCallout, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcDraughtingCalloutRelationship> IsRelatedToCallout
        {
            get
            {
                if (invAggIsRelatedToCallout != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcDraughtingCalloutRelationship>>(invAggIsRelatedToCallout);
                }
                return null;
            }
        }

        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // Base columns load first, so the geometric item state is in place before the
            // callout's own references are read.
            base.LoadValues(row);

            //✢AttributeInitialization

            //DEFINED attribute Contents
            {
                // A null column leaves the field null. The cast to int below only runs when a
                // value is present, so it cannot throw on an empty cell.
                int? t = row.Field<int?>("Contents");
                if (t != null)
                    //non base type
                    aggContents = ObjectStore.Get<EdmAggregate<IfcDraughtingCalloutElement>>((int)t, false);
            }

            //INVERSE attribute IsRelatedFromCallout
            {
                // Inverse relations come from their own columns. Nothing here derives them from
                // the Contents aggregate.
                int? t = row.Field<int?>("IsRelatedFromCallout");
                if(t != null)
                    invAggIsRelatedFromCallout = ObjectStore.Get<EdmAggregate<IfcDraughtingCalloutRelationship>>((int)t, false);
            }

            //INVERSE attribute IsRelatedToCallout
            {
                int? t = row.Field<int?>("IsRelatedToCallout");
                if (t != null)
                    invAggIsRelatedToCallout = ObjectStore.Get<EdmAggregate<IfcDraughtingCalloutRelationship>>((int)t, false);
            }
        }
    }
}
