namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// FloorNumberDotName Attribute
    /// </summary>
    public class FloorNumberDotName : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // The label shows the format, which is the story number, a dot, and then the story
            // name.
            get { return "'Number'. 'Name'"; }
        }

        public override string GroupLabel { get { return "Home Story"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // A combined value, kept apart from the separate number and name attributes.
            get { return "__FLOOR_NUMBER_DOT_NAME__"; }
        }
    }
}
