/*
 * Wraps a Revit element type as an external item whose label has the form "Category: Family -
 * Type", for example "Doors: Single - 90x210".
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitArticle : RevitExternalItem<ElementType>
    {
        public RevitArticle(ElementType item, bool isInLinkedDocument = false)
            : base(item, isInLinkedDocument)
        {
        }

        public override string Label
        {
            get
            {
                return RevitElement.Category.Name + ": " + RevitElement.CompatGetFamilyName() + " - " + RevitElement.Name;
            }
        }
    }
}
