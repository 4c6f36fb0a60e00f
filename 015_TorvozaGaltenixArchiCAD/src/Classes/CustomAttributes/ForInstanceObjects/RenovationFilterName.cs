namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// RenovationFilterName Attribute
    /// </summary>
    public class RenovationFilterName : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {
        public override string Label
        {
            // Gives the name of the renovation filter, shown under the Renovation group.
            get { return "Renovation Filter"; }
        }

        public override string GroupLabel{get{return "Renovation";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The renovation attributes are kept in a group of their own, apart from the Object
            // group.
            get { return "__RENOVATION_FILTER__"; }
        }
    }
}
