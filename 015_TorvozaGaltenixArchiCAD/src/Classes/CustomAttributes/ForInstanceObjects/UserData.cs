/*
 * Declares a writable attribute for instance objects that holds add-on data, such as a key
 * pointing to a related external object. It sits in the "InternalData" group and has a description
 * text.
 */
namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForInstanceObjects
{
    /// <summary>
    /// UserData Attribute
    /// </summary>
    public class UserData : CustomAttributeDefinition, IInstanceObjectAttributeDefinition
    {
        public override string Label
        {
            get { return "UserData"; }
        }

        public override string GroupLabel{get{return "InternalData";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            get { return "__ZONE_USERDATA__"; }
        }

        /// <summary>
        /// This text is the user-facing explanation of the attribute, in addition to its label.
        /// </summary>
        public override string LabelDescription
        {
            get { return "A virtual property for storing the Add-On specific information e.g. a reference key to a correlated external object."; }
        }

        /// <summary>
        /// Returning false marks this attribute as one whose value can be written back.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }
    }
}
