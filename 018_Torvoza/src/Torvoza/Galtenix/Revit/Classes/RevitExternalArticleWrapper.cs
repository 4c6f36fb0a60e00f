/*
 * Wraps a RevitArticle for occurrence sync. It records the element's UniqueId and whether the
 * article can be added.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalArticleWrapper : ExternalItemWrapper
    {
        public RevitExternalArticleWrapper(RevitArticle externalItem)
                : base(externalItem)
        {
            UniqueId = externalItem.RevitElement.UniqueId;
            var symbol = externalItem.RevitElement as FamilySymbol;
            // Only a FamilySymbol whose family is one-level-based is addable. Any other element
            // type, or a null family, gives false.
            IsAddable = symbol != null &&
                        symbol.Family != null &&
                        symbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased;
        }
        public string UniqueId { get; private set; }

        public bool IsAddable { get; private set; }
    }
}
