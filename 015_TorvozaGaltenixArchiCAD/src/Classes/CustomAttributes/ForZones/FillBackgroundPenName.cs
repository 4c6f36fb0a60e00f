namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    /// <summary>
    /// FillBackgroundPenName Attribute
    /// </summary>
    public class FillBackgroundPenName : CustomAttributeDefinition, IZoneAttributeDefinition
    {

        public override string Label
        {
            // The zone label reads "Cover Fill", unlike the instance attribute's "Cut Fill".
            get { return "Cover Fill Background Pen"; }
        }

        public override string GroupLabel{get{return "Floor Plan";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The instance background pen uses the same identifier.
            get { return "__FILL_BG_PEN_NAME__"; }
        }
    }
}
