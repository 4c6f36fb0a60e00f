/*
 * Declares an attribute for instance objects that reports the contour line pen color. It appears
 * under the "Section" group and shares its string id with the zone attribute of the same name.
 */
namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// ContourLinePenColor Attribute
    /// </summary>
    public class ContourLinePenColor : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            get { return "Contour Line Pen Color"; }
        }

        public override string GroupLabel { get { return "Section"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The zone version returns this same id, so one key names this value for both instance
            // objects and zones.
            get { return "__CONTOUR_PEN_COLOR__"; }
        }
    }
}
