/*
 * Matches article records loaded from the database against the family types of the current Revit
 * document, and returns the linked pairs keyed by type. Collect reads the current article
 * attribute configuration and loads articles with all of its database attributes. It gathers the
 * element types in the categories the article attribute manager reports, then hands both lists to
 * a type sync manager.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.ORM;
using Article = Domain.Article;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class ArticleLinkCollector
    {
        private readonly IRevitCommandData commandData;

        public ArticleLinkCollector(IRevitCommandData commandData)
        {
            this.commandData = commandData;
        }

        public Dictionary<string, LinkedItemBase<RevitElementType, Article>> Collect()
        {
            var config =
                GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(commandData));

            var manager = new RevitExternalArticleAttributeManager(commandData);

            var items = new DbItemMapperBuilder<Article>().GetItems(config.AllGaltenixDbAttributes);

            // Only FamilySymbol types pass, so other element types in those categories are never
            // matched.
            var elementTypes = RevitUtils.GetElementTypes(commandData.Document, manager.Categories)
                .OfType<FamilySymbol>();

            var syncManager = new RevitElementTypeSyncManager(config);
            var result = syncManager.SyncMatch(items, elementTypes, commandData);

            // Keys are the Revit type's UniqueId; ToDictionary throws if two linked entries share
            // one.
            return result.Linked.ToDictionary(e => e.ExternalElement.RevitElement.UniqueId);
        }
    }
}
