/*
 * Adapts family instances and types to ExternalItemWrapper, copying the element's UniqueId at
 * construction; the type wrapper also records whether its family can be placed.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalInstanceWrapper : ExternalItemWrapper
    {
        public RevitExternalInstanceWrapper(RevitInstance externalItem)
            : base(externalItem)
        {
            UniqueId = externalItem.RevitElement.UniqueId;
        }

        public string UniqueId { get; private set; }
    }

    public class RevitExternalArticleWrapper : ExternalItemWrapper
    {
        public RevitExternalArticleWrapper(RevitArticle externalItem)
            : base(externalItem)
        {
            UniqueId = externalItem.RevitElement.UniqueId;
            // Only families with OneLevelBased placement count as addable; any other placement
            // type, or a missing family, gives false.
            IsAddable = externalItem.RevitElement != null && externalItem.RevitElement.Family != null
                && externalItem.RevitElement.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased;
        }

        public string UniqueId { get; private set; }

        public bool IsAddable { get; private set; }
    }
}
