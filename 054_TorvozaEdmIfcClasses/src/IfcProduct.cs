using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcProduct, semantical definition, see IFC documentation.
    /// </summary>
    public abstract class IfcProduct : IfcObject
    {
        /// <summary>
        /// Both references are stored as untyped EdmUnknown handles built from the row id. The
        /// concrete type is supplied only when a getter asks ObjectStore for it.
        /// </summary>
        private EdmUnknown refObjectPlacement;
        private EdmUnknown refRepresentation;

        private EdmAggregate<IfcRelAssignsToProduct> invAggReferencedBy;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcProduct attribute ObjectPlacement, semantical definition see IFC documentation.
        /// </summary>
        public IfcObjectPlacement ObjectPlacement
        {
            get
            {
                if (refObjectPlacement != null)
                {
                    // The target type is fixed here at read time. A handle whose record is some
                    // other type is resolved through ObjectStore.Get with this type.
                    return ObjectStore.Get<IfcObjectPlacement>(refObjectPlacement);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcProduct attribute Representation, semantical definition see IFC documentation.
        /// </summary>
        public IfcProductRepresentation Representation
        {
            get
            {
                if (refRepresentation != null)
                {
                    return ObjectStore.Get<IfcProductRepresentation>(refRepresentation);
                }

                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcProduct inverse relation ReferencedBy, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcRelAssignsToProduct> ReferencedBy
        {
            get
            {
                if (invAggReferencedBy != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcRelAssignsToProduct>>(invAggReferencedBy);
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
            // Base object columns must load before this override runs, because subclasses such as
            // IfcAnnotation rely on this chain being complete.
            base.LoadValues(row);

            //✢AttributeInitialization

            //DEFINED attribute ObjectPlacement
            {
                int? t = row.Field<int?>("ObjectPlacement");
                // The row holds an integer record id. A missing id leaves the field null, and the
                // property then returns null.
                if (t != null)
                    refObjectPlacement = new EdmUnknown((int)t);
            }

            //DEFINED attribute Representation
            {
                int? t = row.Field<int?>("Representation");
                if (t != null)
                    refRepresentation = new EdmUnknown((int)t);
            }

            //INVERSE attribute ReferencedBy
            {
                // Unlike the two references above, the inverse aggregate is fetched from
                // ObjectStore at load time rather than kept as an EdmUnknown handle.
                int? t = row.Field<int?>("ReferencedBy");
                if (t != null)
                    invAggReferencedBy = ObjectStore.Get<EdmAggregate<IfcRelAssignsToProduct>>((int)t, false);
            }
        }
    }
}
