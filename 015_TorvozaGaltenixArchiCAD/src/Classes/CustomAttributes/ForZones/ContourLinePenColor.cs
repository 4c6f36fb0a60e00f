namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    /// <summary>
    /// ContourLinePenColor Attribute
    /// </summary>
    public class ContourLinePenColor : CustomAttributeDefinition, IZoneAttributeDefinition
    {

        public override string Label
        {
            // Gives the zone's contour line pen colour, shown under Floor Plan.
            get { return "Contour Line Pen Color"; }
        }

        public override string GroupLabel{get{return "Floor Plan";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The instance attribute uses the same identifier but belongs to the Section group.
            get { return "__CONTOUR_PEN_COLOR__"; }
        }
    }
}
