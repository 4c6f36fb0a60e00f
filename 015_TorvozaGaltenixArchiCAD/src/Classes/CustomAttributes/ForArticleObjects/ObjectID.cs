namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForArticleObjects
{
    /// <summary>
    /// ObjectID Attribute
    /// </summary>
    public class ObjectID : CustomAttributeDefinition, IArticleObjectAttributeDefinition
    {
        public override string Label
        {
            // Gives the ID of the article object, shown under the Object group.
            get { return "Object ID"; }
        }

        public override string GroupLabel{get{return "Object";}}
        
        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The instance ObjectID uses the same identifier, so lookups have to keep the kinds
            // apart.
            get { return "__OBJECT_INFO__"; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is readonly.
        /// </summary>
        public override bool IsReadOnly
        {
            // Writable, so mapping can write the ID back.
            get { return false; }
        }
    }
}
