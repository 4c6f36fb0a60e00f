namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// FloorName Attribute
    /// </summary>
    public class FloorName : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // A plain "Name" label, which the Home Story group sets apart from other name
            // properties.
            get { return "Name"; }
        }

        public override string GroupLabel { get { return "Home Story"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The identifier names the home story's name, not the name of the object itself.
            get { return "__FLOOR_NAME__"; }
        }
    }
}
