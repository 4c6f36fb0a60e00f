namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// RenovationStatus Attribute
    /// </summary>
    public class RenovationStatus : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // Gives the renovation status of the instance object, shown in the Renovation group.
            get { return "Renovation Status"; }
        }

        public override string GroupLabel{get{return "Renovation";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // Appears alongside the renovation filter attribute in the same group.
            get { return "__RENOVATION_STATUS__"; }
        }
    }
}
