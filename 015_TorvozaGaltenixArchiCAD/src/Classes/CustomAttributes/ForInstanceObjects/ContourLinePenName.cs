namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// ContourLinePenName Attribute
    /// </summary>
    public class ContourLinePenName : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // Gives the contour line pen of an instance object, shown under Section.
            get { return "Contour Line Pen"; }
        }

        public override string GroupLabel { get { return "Section"; } }

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The zone attribute uses the same identifier, so lookups have to keep the two kinds
            // apart.
            get { return "__CONTOUR_PEN_NAME__"; }
        }
    }
}
