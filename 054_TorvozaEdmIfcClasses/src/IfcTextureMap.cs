using System.Collections.Generic;
using System.Data;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A texture coordinate defined as an aggregate of vertices and associated textures.
    /// </summary>
    /// <remarks>
    /// The simplest holder of texture coordinate information is the mapping of a two dimensional texture onto a polygonal surface.
    /// In this case, a list of texture vertices are each uniquely and explicitly mapped onto a point within a polygonal environment.
    /// With this entity, each vertex of a triangle that defines the surface of a target geometry can be uniquely mapped onto a two –
    /// dimensional texture.  Special texture elements used to transform the texture with respect of the mapping and target
    /// geometry must be provided beforehand such as rotation, scale, perspective, projection, and clamping.
    /// NOTE: In the case of a triangle, they are mapped such that all three pixels are used uniquely within the surface.
    /// </remarks>
    public class IfcTextureMap : IfcTextureCoordinate
    {
        /// <summary>
        /// Vertex-based map list; null when the TextureMaps column is null.
        /// </summary>
        private EdmAggregate<IfcVertexBasedTextureMap> aggTextureMaps;
        
        /// <summary>
        /// List of vertex and texture coordinates.
        /// </summary>
        public EdmAggregate<IfcVertexBasedTextureMap> TextureMaps
        {
            get
            {
                return aggTextureMaps == null ? null : ObjectStore.Get<EdmAggregate<IfcVertexBasedTextureMap>>(aggTextureMaps);
            }
        }

        /// <summary>
        /// The base call loads the inverse AnnotatedSurface link shared by all texture coordinates.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // The column holds the id of the stored aggregate.
            int? TextureMaps = row.Field<int?>("TextureMaps");

            if (TextureMaps != null)
                this.aggTextureMaps = ObjectStore.Get<EdmAggregate<IfcVertexBasedTextureMap>>((int)TextureMaps);
        }
    }
}
