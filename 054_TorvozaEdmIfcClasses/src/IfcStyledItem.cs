using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcStyledItem, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcStyledItem : IfcRepresentationItem
    {
        /// <summary>
        /// Item is kept as an untyped handle, while Styles is fetched as a typed aggregate during
        /// load.
        /// </summary>
        private EdmUnknown refItem;
        private EdmAggregate<IfcPresentationStyleAssignment> aggStyles;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> Name.
        /// </summary>
        public IfcLabel Name { get; private set; }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcStyledItem attribute Item, semantical definition see IFC documentation.
        /// </summary>
        public IfcRepresentationItem Item
        {
            get
            {
                if (refItem != null)
                {
                    return ObjectStore.Get<IfcRepresentationItem>(refItem);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcStyledItem attribute Styles, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcPresentationStyleAssignment> Styles
        {
            get
            {
                if (aggStyles != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcPresentationStyleAssignment>>(aggStyles);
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
            base.LoadValues(row);

            // A null column reaches the explicit IfcLabel conversion unchanged. What Name holds
            // then depends on that conversion.
            Name = (IfcLabel)row.Field<string>("Name");

            //✢AttributeInitialization

            //DEFINED attribute Item
            {
                // The referenced item is resolved as IfcRepresentationItem only when Item is read,
                // so loading never touches the target record.
                int? t = row.Field<int?>("Item");
                if (t != null)
                    refItem = new EdmUnknown((int)t);
            }

            //DEFINED attribute Styles
            {
                // Styles is obtained from ObjectStore now, and the getter resolves it again
                // through ObjectStore on every access.
                int? t = row.Field<int?>("Styles");
                if (t != null)
                    //non base type
                    aggStyles = ObjectStore.Get<EdmAggregate<IfcPresentationStyleAssignment>>((int)t, false);
            }
        }
    }
}
