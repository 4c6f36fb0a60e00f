namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    /// <summary>
    /// FillTypeName Attribute
    /// </summary>
    public class FillTypeName : CustomAttributeDefinition, IZoneAttributeDefinition
    {

        public override string Label
        {
            // The zone label reads "Cover Fill", unlike the instance attribute's "Cut Fill".
            get { return "Cover Fill Type"; }
        }

        public override string GroupLabel{get{return "Floor Plan";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The instance fill type uses the same identifier.
            get { return "__FILL_NAME__"; }
        }
    }
}
