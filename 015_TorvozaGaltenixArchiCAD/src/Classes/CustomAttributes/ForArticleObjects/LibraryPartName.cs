namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForArticleObjects
{
    /// <summary>
    /// LibraryPartName Attribute
    /// </summary>
    public class LibraryPartName : CustomAttributeDefinition, IArticleObjectAttributeDefinition
    {

        public override string Label
        {
            // Gives the library part name of the article object, shown under the Object group.
            get { return "Library Part Name"; }
        }

        public override string GroupLabel{get{return "Object";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // Has an identifier of its own, which no other attribute listed here uses.
            get { return "__LIBPART_NAME__"; }
        }
    }
}
