/*
 * Gives a family type a display label built from its family's category, its family's name and its
 * own name.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Represents a FamilySymbol ("Type" in the Revit UI).
    /// </summary>
    public class RevitArticle : RevitExternalItem<FamilySymbol>
    {
        public RevitArticle(FamilySymbol item, IRevitCommandData commandData)
            : base(item, commandData)
        {

        }

        public override string Label
        {
            // Joins the parts as "Category: Family - Type", so category Furniture, family Desk and
            // type 1200 give "Furniture: Desk - 1200".
            get { return RevitElement.Family.FamilyCategory.Name + ": " + RevitElement.Family.Name + " - " + RevitElement.Name; }
        }
    }
}
