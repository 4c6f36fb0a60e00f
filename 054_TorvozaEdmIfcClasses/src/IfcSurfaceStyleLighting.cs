using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// An IfcSurfaceStyleLighting provides the properties to be used in an IfcSurfaceStyle for specifying how a surface is illuminated.
    /// </summary>
    /// <remarks>The IfcSurfaceStyleLighting provides the low-level colors for the illumination model in addition to the light reflection factors setup in the IfcSurfaceStyleShading.</remarks>
    public class IfcSurfaceStyleLighting : EdmInstance, IfcSurfaceStyleElementSelect
    {
        /// <summary>
        /// The color of the transmitted light diffuse reflection.
        /// </summary>
        private IfcColourRgb refDiffuseTransmissionColour = null;
        /// <summary>
        /// The color of the transmitted light diffuse reflection.
        /// </summary>
        public IfcColourRgb DiffuseTransmissionColour { get { return refDiffuseTransmissionColour == null ? null : ObjectStore.Get<IfcColourRgb>(refDiffuseTransmissionColour); } }
        /// <summary>
        /// The color of the incident light diffuse reflection.
        /// </summary>
        private IfcColourRgb refDiffuseReflectionColour = null;
        /// <summary>
        /// The color of the incident light diffuse reflection.
        /// </summary>
        public IfcColourRgb DiffuseReflectionColour { get { return refDiffuseReflectionColour == null ? null : ObjectStore.Get<IfcColourRgb>(refDiffuseReflectionColour); } }
        /// <summary>
        /// The color of the directed transmission highlights.
        /// </summary>
        private IfcColourRgb refTransmissionColour = null;
        /// <summary>
        /// The color of the directed transmission highlights.
        /// </summary>
        public IfcColourRgb TransmissionColour { get { return refTransmissionColour == null ? null : ObjectStore.Get<IfcColourRgb>(refTransmissionColour); } }
        /// <summary>
        /// The color of the specular reflection highlights.
        /// </summary>
        private IfcColourRgb refReflectanceColour = null;
        /// <summary>
        /// The color of the specular reflection highlights.
        /// </summary>
        public IfcColourRgb ReflectanceColour { get { return refReflectanceColour == null ? null : ObjectStore.Get<IfcColourRgb>(refReflectanceColour); } }

        /// <summary>
        /// There is no base call here, because EdmInstance is the direct base; only these four
        /// colour keys are read.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // Each colour is optional and independent; a null key leaves its property returning
            // null.
            int? refDiffuseTransmissionColourKey = row.Field<int?>("DiffuseTransmissionColour");
            if (refDiffuseTransmissionColourKey.HasValue)
            {
                // The false flag requests a colour handle without loading it; the getter resolves
                // it again through the store.
                refDiffuseTransmissionColour = ObjectStore.Get<IfcColourRgb>(refDiffuseTransmissionColourKey.Value, false);
            }
            int? refDiffuseReflectionColourKey = row.Field<int?>("DiffuseReflectionColour");
            if (refDiffuseReflectionColourKey.HasValue)
            {
                refDiffuseReflectionColour = ObjectStore.Get<IfcColourRgb>(refDiffuseReflectionColourKey.Value, false);
            }
            int? refTransmissionColourKey = row.Field<int?>("TransmissionColour");
            if (refTransmissionColourKey.HasValue)
            {
                refTransmissionColour = ObjectStore.Get<IfcColourRgb>(refTransmissionColourKey.Value, false);
            }
            // Reflectance colour follows the same optional-key pattern as the other three colours.
            int? refReflectanceColourKey = row.Field<int?>("ReflectanceColour");
            if (refReflectanceColourKey.HasValue)
            {
                refReflectanceColour = ObjectStore.Get<IfcColourRgb>(refReflectanceColourKey.Value, false);
            }
        }
    }
}
