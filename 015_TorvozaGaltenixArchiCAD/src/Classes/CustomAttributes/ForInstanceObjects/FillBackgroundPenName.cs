/*
 * Declares an attribute for instance objects that reports the name of the cut fill's background
 * pen. It is listed under the "Section" group, and the zone version uses the same string id.
 */
namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// FillBackgroundPenName Attribute
    /// </summary>
    public class FillBackgroundPenName : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            get { return "Cut Fill Background Pen"; }
        }

        public override string GroupLabel { get { return "Section"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            get { return "__FILL_BG_PEN_NAME__"; }
        }
    }
}
