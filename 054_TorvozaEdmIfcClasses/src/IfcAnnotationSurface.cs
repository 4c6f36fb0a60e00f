using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAnnotationSurface, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAnnotationSurface : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// Both references stay untyped handles until their getter resolves them through
        /// ObjectStore.
        /// </summary>
        private EdmUnknown refItem;
        private EdmUnknown refTextureCoordinates;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAnnotationSurface attribute Item, semantical definition see IFC documentation.
        /// </summary>
        public IfcGeometricRepresentationItem Item
        {
            get
            {
                if (refItem != null)
                {
                    // The target is resolved as IfcGeometricRepresentationItem here, which is a
                    // narrower type than the Item declared on IfcStyledItem.
                    return ObjectStore.Get<IfcGeometricRepresentationItem>(refItem);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAnnotationSurface attribute TextureCoordinates, semantical definition see IFC documentation.
        /// </summary>
        public IfcTextureCoordinate TextureCoordinates
        {
            get
            {
                if (refTextureCoordinates != null)
                {
                    return ObjectStore.Get<IfcTextureCoordinate>(refTextureCoordinates);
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
            // The base row loads first, then the two references are stored without being fetched.
            base.LoadValues(row);

            //✢AttributeInitialization

            //DEFINED attribute Item
            {
                int? t = row.Field<int?>("Item");
                if (t != null)
                    refItem = new EdmUnknown((int)t);
            }

            //DEFINED attribute TextureCoordinates
            {
                // A null column means no texture coordinates, and TextureCoordinates then returns
                // null.
                int? t = row.Field<int?>("TextureCoordinates");
                if (t != null)
                    refTextureCoordinates = new EdmUnknown((int)t);
            }
        }
    }
}
