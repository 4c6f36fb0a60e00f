/*
 * Wraps a Revit article for the occurrence sync model. It copies the element's unique id and
 * decides once, at construction, whether the article is addable.
 */
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Integration.Concepts.Model;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalArticleWrapper : ExternalItemWrapper
    {
        public RevitExternalArticleWrapper(RevitArticle externalItem) : base(externalItem)
        {
            UniqueId = externalItem.RevitElement.UniqueId;

            var symbol = externalItem.RevitElement as FamilySymbol;
            // Only family symbols whose family is one-level-based are addable; any other element
            // type gives false.
            IsAddable = symbol != null && symbol.Family != null &&
                        symbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased;
        }

        public string UniqueId { get; private set; }

        public bool IsAddable { get; private set; }
    }
}
