namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    /// <summary>
    /// FillPenName Attribute
    /// </summary>
    public class FillPenName : CustomAttributeDefinition, IZoneAttributeDefinition
    {

        public override string Label
        {
            // The zone label reads "Cover Fill", unlike the instance attribute's "Cut Fill".
            get { return "Cover Fill Pen"; }
        }

        public override string GroupLabel{get{return "Floor Plan";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The instance fill pen uses the same identifier.
            get { return "__FILL_PEN_NAME__"; }
        }
    }
}
