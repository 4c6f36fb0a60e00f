namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// LayerNameParameter Attribute
    /// </summary>
    public class LayerNameParameter : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {

        public override string Label
        {
            // Gives the layer of the instance object, shown under the Object group.
            get { return "Layer"; }
        }

        public override string GroupLabel{get{return "Object";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The article layer attribute uses the same identifier and label.
            get { return "__LAYER_NAME__"; }
        }
    }
}
