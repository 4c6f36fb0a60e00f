namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// FillPenColor Attribute
    /// </summary>
    public class FillPenColor : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // The instance label reads "Cut Fill", while the zone attribute with the same
            // identifier reads "Cover Fill".
            get { return "Cut Fill Pen Color"; }
        }

        public override string GroupLabel { get { return "Section"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // Has the same identifier as the zone fill pen colour attribute, which carries a
            // different label.
            get { return "__FILL_PEN_COLOR__"; }
        }
    }
}
