using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// An IfcSurfaceStyleWithTextures describes a set of IfcSurfaceTexture, which may apply to all or to selected rendering colours.
    /// </summary>
    public class IfcSurfaceStyleWithTextures : EdmInstance, IfcSurfaceStyleElementSelect
    {
        /// <summary>
        /// The set of textures to be assigned to the surface during rendering.
        /// </summary>
        private EdmAggregate<IfcSurfaceTexture> aggTextures = null;
        /// <summary>
        /// The set of textures to be assigned to the surface during rendering.
        /// </summary>
        public EdmAggregate<IfcSurfaceTexture> Textures { get { return aggTextures == null ? null : ObjectStore.Get<EdmAggregate<IfcSurfaceTexture>>(aggTextures); } }

        /// <summary>
        /// With no base call, this loader reads only the texture aggregate key.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // A null key leaves Textures null, not an empty aggregate.
            int? aggTexturesKey = row.Field<int?>("Textures");
            if (aggTexturesKey.HasValue)
            {
                aggTextures = ObjectStore.Get<EdmAggregate<IfcSurfaceTexture>>(aggTexturesKey.Value, false);
            }
        }
    }
}
