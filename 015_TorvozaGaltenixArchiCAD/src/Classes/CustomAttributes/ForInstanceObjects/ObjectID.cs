namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// ObjectID Attribute
    /// </summary>
    public class ObjectID : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {
        /// <summary>
        /// Gives the ID of the instance object, shown under the Object group.
        /// </summary>
        public override string Label
        {
            get { return "Object ID"; }
        }

        public override string GroupLabel{get{return "Object";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // The article ObjectID uses the same identifier, so lookups have to keep the kinds
            // apart.
            get { return "__OBJECT_INFO__"; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is readonly.
        /// </summary>
        public override bool IsReadOnly
        {
            // Writable, so mapping can write values back into the model.
            get { return false; }
        }
    }
}
