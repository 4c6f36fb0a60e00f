using JetBrains.Annotations;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// This class is for now a quick solution, whereby an instance of this class is an ElementType for that particular
    /// family.
    /// </summary>
    public sealed class RevitArticle : RevitExternalItem<ElementType>
    {
        public RevitArticle([NotNull] ElementType element)
            : this(element, false)
        {
        }

        public RevitArticle([NotNull] ElementType element, bool isInLinkedDocument)
            : base(element, isInLinkedDocument)
        {
        }

        /// <summary>
        /// Reads as "Category: Family - Type". This throws if the element has no category.
        /// </summary>
        public override string Label
        {
            get
            {
                return RevitElement.Category.Name +
                       ": " + RevitCompatUtils.CompatGetFamilyName(RevitElement) +
                       " - " + RevitElement.Name;
            }
        }
    }
}
