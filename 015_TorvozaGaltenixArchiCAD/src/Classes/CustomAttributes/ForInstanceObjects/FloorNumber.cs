namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// FloorNumber Attribute
    /// </summary>
    public class FloorNumber : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // A plain "Number" label, which the Home Story group sets apart from other numbered
            // properties.
            get { return "Number"; }
        }

        public override string GroupLabel { get { return "Home Story"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The identifier names the home story's number, shown under the Home Story group.
            get { return "__FLOOR_NUMBER__"; }
        }
    }
}
