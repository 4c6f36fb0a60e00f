using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// An IfcSurfaceStyle determines the style of a surface when it is rendered or shaded.
    /// HISTORY Changed in IFC Release 4: The attributes SideAttributes and SideReference have been removed and the attribute Side has been made mandatory. It reflects now the renderside of 
    ///  the surface; for example for backface culing. Two instantiations of IfcSurfaceStyle with the same information, but different Side setting, have to be used, if two sides need to be rendered.
    /// </summary>
    /// <remarks>IfcSurfaceStyle is interpreted depending on the values of the "Side" argument as follows:
    /// if Side is POSITIVE: in all cases the surface is rendered as given by the positively directed surface normal (determined by handedness of the parametrization)
    /// if Side is NEGATIVE: in all cases the surface is rendered as given by the negatively directed surface normal (determined by handedness of the parametrization)
    /// if Side is BOTH: in all cases the surface is rendered as given by the appropriate side, as computed by the geometric element that references the surface normal
    /// An instantiation of IfcSurfaceStyle contains a list of elements that determines the actual rendering, e.g., ambient, diffuse and specular reflections, refractive and compositional properies.
    /// If a texture map or a horizontal and/or vertical texture repeat have been provided, these indicate how texture is to be applied to the surface; if no texture attributes have been provided the colors will bind to
    /// the bearing surface to which a style is applied (depending on rendering implementation).
    /// </remarks>
    public class IfcSurfaceStyle : IfcPresentationStyle, IfcPresentationStyleSelect
    {
        /// <summary>
        /// The side of the surface that the rendering attributes apply to.
        /// </summary>
        public IfcSurfaceSide Side { get; private set; }

        /// <summary>
        /// Instantiation of IfcSurfaceStyle contains a list of elements that determines the actual rendering, e.g. IfcSurfaceStyleShading for indicating diffuse and specular transmission, colors for indicating colors of a surface while being shaded
        /// </summary>
        private EdmAggregate<IfcSurfaceStyleElementSelect> aggStyles = null;
        /// <summary>
        /// Instantiation of IfcSurfaceStyle contains a list of elements that determines the actual rendering, e.g. IfcSurfaceStyleShading for indicating diffuse and specular transmission, colors for indicating colors of a surface while being shaded
        /// </summary>
        public EdmAggregate<IfcSurfaceStyleElementSelect> Styles { get { return aggStyles == null ? null : ObjectStore.Get<EdmAggregate<IfcSurfaceStyleElementSelect>>(aggStyles); } }

        /// <summary>
        /// The side enum and the styles list are read independently, and either may be missing.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumSide = row.Field<string>("Side");
            // An empty side value keeps the enum default rather than failing Enum.Parse.
            if (!string.IsNullOrEmpty(enumSide))
            {
                Side = (IfcSurfaceSide)Enum.Parse(typeof(IfcSurfaceSide), enumSide);
            }
            // Styles resolves to an aggregate of select members; each element may be any
            // IfcSurfaceStyleElementSelect type.
            int? aggStylesKey = row.Field<int?>("Styles");
            if (aggStylesKey.HasValue)
            {
                aggStyles = ObjectStore.Get<EdmAggregate<IfcSurfaceStyleElementSelect>>(aggStylesKey.Value, false);
            }
        }
    }
}
