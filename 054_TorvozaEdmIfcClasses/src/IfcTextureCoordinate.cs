using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Objects that provide mapping information onto surface(s) of a Cartesian point set.
    /// </summary>
    /// <remarks>
    /// The texture in this case is a two dimensional array of either color values or an array of references to other (non-geometric)
    /// entities.
    /// </remarks>
    public abstract class IfcTextureCoordinate : EdmInstance
    {
        /// <summary>
        /// Inverse link to annotation surfaces; null when the AnnotatedSurface column is null.
        /// </summary>
        private EdmAggregate<IfcAnnotationSurface> invAggAnnotatedSurface;

        /// <summary>
        /// Texture coordinates.  Inverse relationship for the AnnotationSurface.TextureCoordinates attribute.
        /// </summary>
        public EdmAggregate<IfcAnnotationSurface> AnnotatedSurface
        {
            get
            {
                return invAggAnnotatedSurface == null ? null : ObjectStore.Get<EdmAggregate<IfcAnnotationSurface>>(invAggAnnotatedSurface);
            }
        }

        /// <summary>
        /// Subclasses call this first so the inverse surface link is set for every texture
        /// coordinate.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // The column holds the id of the inverse aggregate.
            int? AnnotatedSurface = row.Field<int?>("AnnotatedSurface");
            
            if (AnnotatedSurface != null)
                this.invAggAnnotatedSurface = ObjectStore.Get<EdmAggregate<IfcAnnotationSurface>>((int)AnnotatedSurface);
        }
    }
}
