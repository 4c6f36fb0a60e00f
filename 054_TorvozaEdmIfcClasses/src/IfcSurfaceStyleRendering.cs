using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// An IfcSurfaceStyleRendering provides the properties to be used in an IfcSurfaceStyle for specifying how a surface is illuminated.
    /// </summary>
    /// <remarks>The IfcSurfaceStyleRendering provides the low-level colors for the illumination model in addition to the light reflection factors setup in the IfcSurfaceStyleShading.</remarks>
    public class IfcSurfaceStyleRendering : IfcSurfaceStyleShading
    {
        /// <summary>
        /// The transparency attribute describes the see-through feature of a surface. If zero, the surface is totally opaque and nothing can be seen behind it. If one, transmission of light is complete.
        /// </summary>
        public IfcNormalisedRatioMeasure Transparency { get; private set; }

        /// <summary>
        /// The specular highlight attribute describes the specular exponent or the specular roughness of the specular highlight.
        /// </summary>
        public IfcSpecularHighlightSelect SpecularHighlight { get; private set; }

        /// <summary>
        /// Indicates the mathematic method for the reflection function. The surface color, DiffuseColour, is the coefficient in this general lighting function.
        /// </summary>
        public IfcReflectanceMethodEnum ReflectanceMethod { get; private set; }

        /// <summary>
        /// The base call loads SurfaceColour first, which this rendering style inherits from
        /// shading.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            Transparency = (IfcNormalisedRatioMeasure)row.Field<decimal?>("Transparency");
            // The column holds the number only, not which select member it was; it is kept as the
            // exponent, and a missing value leaves SpecularHighlight null.
            var specularHighlight = row.Field<decimal?>("SpecularHighlight");
            SpecularHighlight = specularHighlight.HasValue ? (IfcSpecularExponent)specularHighlight : (IfcSpecularHighlightSelect)null;
            var enumReflectanceMethod = row.Field<string>("ReflectanceMethod");
            // A missing reflectance method keeps the enum default.
            if (!string.IsNullOrEmpty(enumReflectanceMethod))
            {
                ReflectanceMethod = (IfcReflectanceMethodEnum)Enum.Parse(typeof(IfcReflectanceMethodEnum), enumReflectanceMethod);
            }
        }
    }
}
