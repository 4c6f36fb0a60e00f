namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// FloorElevation Attribute
    /// </summary>
    public class FloorElevation : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // The label alone reads only "Elevation", so the Home Story group is what tells it
            // apart in lists.
            get { return "Elevation"; }
        }

        public override string GroupLabel { get { return "Home Story"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // Zones use the same identifier for their home story elevation, under the same label
            // and group.
            get { return "__FLOOR_ELEVATION__"; }
        }
    }
}
