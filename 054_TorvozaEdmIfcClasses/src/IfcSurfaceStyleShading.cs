using System.Linq;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// An IfcSurfaceStyleShading provides the properties to be used in an IfcSurfaceStyle for describing the surface color of a surface when being shaded.
    /// </summary>
    public class IfcSurfaceStyleShading : EdmInstance, IfcSurfaceStyleElementSelect
    {
        /// <summary>
        /// The color of the surface. Might by void if there is no surface color e.g. if taken from the assigned material.
        /// </summary>
        private IfcColourRgb refSurfaceColour = null;
        /// <summary>
        /// The color of the surface. Might by void if there is no surface color e.g. if taken from the assigned material.
        /// </summary>
        public IfcColourRgb SurfaceColour { get { return refSurfaceColour == null ? null : ObjectStore.Get<IfcColourRgb>(refSurfaceColour); } }

        /// <summary>
        /// With no base call, this loader reads only the surface colour key.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // A null key is allowed, leaving SurfaceColour null.
            int? refSurfaceColourKey = row.Field<int?>("SurfaceColour");
            if (refSurfaceColourKey.HasValue)
            {
                refSurfaceColour = ObjectStore.Get<IfcColourRgb>(refSurfaceColourKey.Value, false);
            }
        }
    }
}
