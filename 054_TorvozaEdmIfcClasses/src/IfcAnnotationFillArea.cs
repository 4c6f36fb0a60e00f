using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAnnotationFillArea, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAnnotationFillArea : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// The outer boundary is held as an untyped handle, while the inner boundaries are fetched
        /// as a typed aggregate at load time.
        /// </summary>
        private EdmUnknown refOuterBoundary;
        private EdmAggregate<IfcCurve> aggInnerBoundaries;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAnnotationFillArea attribute OuterBoundary, semantical definition see IFC documentation.
        /// </summary>
        public IfcCurve OuterBoundary
        {
            get
            {
                if (refOuterBoundary != null)
                {
                    // The handle is resolved as IfcCurve only on access, so its record is not read
                    // while this row loads.
                    return ObjectStore.Get<IfcCurve>(refOuterBoundary);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAnnotationFillArea attribute InnerBoundaries, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcCurve> InnerBoundaries
        {
            get
            {
                if (aggInnerBoundaries != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcCurve>>(aggInnerBoundaries);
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
            // Geometric item columns load before the two boundary columns are read.
            base.LoadValues(row);

            //✢AttributeInitialization

            //DEFINED attribute OuterBoundary
            {
                int? t = row.Field<int?>("OuterBoundary");
                if (t != null)
                    refOuterBoundary = new EdmUnknown((int)t);
            }

            //DEFINED attribute InnerBoundaries
            {
                // A null InnerBoundaries column leaves the field null, and InnerBoundaries then
                // returns null instead of an empty aggregate.
                int? t = row.Field<int?>("InnerBoundaries");
                if (t != null)
                    //non base type
                    aggInnerBoundaries = ObjectStore.Get<EdmAggregate<IfcCurve>>((int)t, false);
            }
        }
    }
}
