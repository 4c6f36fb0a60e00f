namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// FillTypeName Attribute
    /// </summary>
    public class FillTypeName : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // The instance label reads "Cut Fill", while the zone attribute with the same
            // identifier reads "Cover Fill".
            get { return "Cut Fill Type"; }
        }

        public override string GroupLabel { get { return "Section"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // Has the same identifier as the zone fill type attribute, which carries a different
            // label.
            get { return "__FILL_NAME__"; }
        }
    }
}
