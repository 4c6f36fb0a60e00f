namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    /// <summary>
    /// FloorElevation Attribute
    /// </summary>
    public class FloorElevation : CustomAttributeDefinition, IZoneAttributeDefinition
    {

        public override string Label
        {
            // Gives the zone's home story elevation, shown under the Home Story group.
            get { return "Elevation"; }
        }

        public override string GroupLabel{get{return "Home Story";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The instance attribute has the same identifier, label and group.
            get { return "__FLOOR_ELEVATION__"; }
        }
    }
}
