/*
 * Writes room and article identifiers into a Revit document as masked text parameters. Export
 * first adds the shared parameters, then collects room links and a map from family type UniqueId
 * to linked article. For each linked room it stores the room id on the room. On every family
 * instance inside that room whose type has a linked article, it stores the article id and a
 * combined room-article id. The caller in this document runs Export inside an open transaction on
 * a background copy.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Wrappers;
using Article = Domain.Article;
using Room = Domain.Room;

namespace Torvoza.Galtenix.Revit.Cloud
{
    using System.Linq;

    public class ParameterExporter
    {
        private readonly IRevitCommandData commandData;

        private readonly RoomLinkCollector roomLinkCollector;
        private readonly ArticleLinkCollector articleLinkCollector;

        private IList<LinkedItemBase<RevitSpatialElement, Room>> roomLinks;
        /// <summary>
        /// Export fills this before the room loop, and WriteMatchingArticleIds reads it, so that
        /// method must not run before Export.
        /// </summary>
        private Dictionary<string, LinkedItemBase<RevitElementType, Article>> articleLinks;

        private readonly RevitExternalArticleAttributeManager articleAttributeManager;

        public ParameterExporter(Document document)
        {
            commandData = new RevitIdelingCommandData(document);

            articleAttributeManager = new RevitExternalArticleAttributeManager(commandData);

            roomLinkCollector = new RoomLinkCollector(commandData);
            articleLinkCollector = new ArticleLinkCollector(commandData);
        }

        public void Export()
        {
            // Parameters are created before any value is written, because the writes look them up
            // by name.
            CreateSharedParameters();

            roomLinks = roomLinkCollector.Collect();
            articleLinks = articleLinkCollector.Collect();

            foreach (var roomLink in roomLinks)
            {
                roomLink.WriteRoomId();
                WriteMatchingArticleIds(roomLink);
            }
        }

        private void CreateSharedParameters()
        {
            var categories = RevitExternalArticleAttributeManager.GetAllCategories(commandData);

            foreach (var category in categories)
            {
                RevitUtils.CreateInstanceSharedParameters(new[]
                {
                    new RevitUtils.SharedParameterInfo() {name = "galtenix-article-id", type = ParameterType.Text},
                    new RevitUtils.SharedParameterInfo() {name = "galtenix-room-article-id", type = ParameterType.Text}
                }, category, commandData.Document);
            }

            // Rooms get only the room id parameter; the two article parameters go on every article
            // category above.
            var roomCategory = commandData.Document.Settings.Categories[BuiltInCategory.OST_Rooms];
            RevitUtils.CreateInstanceSharedParameters(new[]
            {
                new RevitUtils.SharedParameterInfo() {name = "galtenix-room-id", type = ParameterType.Text}
            }, roomCategory, commandData.Document);
        }

        private void WriteMatchingArticleIds(ILinkedItem<RevitSpatialElement, Room> roomLink)
        {
            // Only instances found in the room for the article manager's categories are
            // considered, so instances in other categories never receive ids.
            var familyInstances = roomLink.ExternalElement.RevitElement.FamilyInstances(articleAttributeManager.Categories)
                .OfType<FamilyInstance>();

            foreach (var instance in familyInstances)
            {
                // Instances whose type is not linked to an article are left unchanged.
                if (articleLinks.ContainsKey(instance.Symbol.UniqueId))
                {
                    var articleId = articleLinks[instance.Symbol.UniqueId].GaltenixItem.Id;
                    instance.WriteArticleId(articleId, roomLink.GaltenixItem.Id);
                }
            }
        }
    }

    /// <summary>
    /// Extension methods that mask ids with one shared ValueMasker and set them on the named
    /// parameters.
    /// </summary>
    internal static class ParameterWriterExtensions
    {
        static readonly ValueMasker ValueMasker = new ValueMasker();

        internal static void WriteRoomId(this ILinkedItem<RevitSpatialElement, Room> roomLink)
        {
            // The room id is masked alone, so room id 12 becomes "galtenix#12#galtenix".
            roomLink.ExternalElement.RevitElement
                .GetParameter("galtenix-room-id")
                .Set(ValueMasker.Mask(roomLink.GaltenixItem.Id));
        }

        internal static void WriteArticleId(this FamilyInstance instance, int articleId, int roomId)
        {
            // With roomId 12 and articleId 7 this gives "galtenix#12#7#galtenix", and the article
            // value is "galtenix#7#galtenix".
            var roomArticleValue = ValueMasker.Mask(roomId, articleId);
            var articleValude = ValueMasker.Mask(articleId);

            instance.GetParameter("galtenix-room-article-id").Set(roomArticleValue);
            instance.GetParameter("galtenix-article-id").Set(articleValude);
        }

    }

}
