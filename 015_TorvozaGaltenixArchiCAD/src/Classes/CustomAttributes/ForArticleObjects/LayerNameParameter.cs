namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForArticleObjects
{
    /// <summary>
    /// LayerNameParameter Attribute
    /// </summary>
    public class LayerNameParameter : CustomAttributeDefinition, IArticleObjectAttributeDefinition
    {

        public override string Label
        {
            // Gives the layer of the article object, shown under the Object group.
            get { return "Layer"; }
        }

        public override string GroupLabel{get{return "Object";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The instance layer attribute uses the same identifier and label.
            get { return "__LAYER_NAME__"; }
        }
    }
}
