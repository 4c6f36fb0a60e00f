using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// An IfcSurfaceStyleRefraction provides the properties to be used in an IfcSurfaceStyle for specifying the refraction of a surface.
    /// </summary>
    public class IfcSurfaceStyleRefraction : EdmInstance, IfcSurfaceStyleElementSelect
    {
        /// <summary>
        /// Where given, the refraction index value overrides the refraction index  set by the associated material
        /// </summary>
        public IfcReal RefractionIndex { get; private set; }

        /// <summary>
        /// The dispersion value for the dispersive ray tracing calculation.
        /// </summary>
        public IfcReal DispersionFactor { get; private set; }

        /// <summary>
        /// With no base call, only the two refraction values are read.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // Both values come from decimal columns cast to IfcReal; a null column passes null
            // into the cast.
            RefractionIndex = (IfcReal)row.Field<decimal?>("RefractionIndex");
            DispersionFactor = (IfcReal)row.Field<decimal?>("DispersionFactor");
        }
    }
}
