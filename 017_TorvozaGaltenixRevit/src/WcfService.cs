/*
 * Exposes a WCF endpoint that lets an outside caller ask Revit to show and select rooms and family
 * instances that correspond to galteNix database records. Each public call checks that a galteNix
 * project is loaded, then queues a one-time task with the plugin and returns at once, so the
 * result only says whether the request was queued. The queued task later runs with the Revit
 * UIApplication and reads the active document and the shared CSProject.CurrentInstance. It loads
 * the configured room and article records and matches them to Revit elements through the sync
 * managers. It then changes the selection or view, and reports any failure in a dialog rather than
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// With InstanceContextMode.Single, WCF routes every call to one service object instead of
    /// creating one per call or session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WcfService : Torvoza.Galtenix.WCF.IDbToModelWcfProxy, ITaskOwner
    {
        /// <summary>
        /// Holds the instance that GetInstance creates on first use and returns on every later
        /// call.
        /// </summary>
        private static WcfService serviceInstance;
        public static WcfService GetInstance()
        {
            return WcfService.serviceInstance ?? (WcfService.serviceInstance = new WcfService());
        }


        /// <summary>
        /// Shows and selects the Revit room that the sync configuration links to galteNix room
        /// roomId; false with a message only when no project is loaded.
        /// </summary>
        public bool SelectRoomById(int roomId, out string errMsg)
        {
            // This check runs on the caller's side before queuing; the task reads CurrentInstance
            // again later, when Revit runs it.
            if (CSProject.CurrentInstance == null)
            {
                errMsg = "You must log in to galteNix though the Revit Addin to use this function";
                return false;
            }
            // The delegate runs later with Revit's UIApplication, and this service is passed as
            // the task owner along with the waiting message.
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate(UIApplication ui)
            {
                // ActiveUIDocument is null when no document is open, and family documents hold no
                // rooms to match against.
                if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show("You must have a document (not a family document) open");
                    return;
                }
                // The command data wraps the active document and is passed to the configuration
                // lookup, element collection and sync matching below.
                RevitIdelingCommandData revitIdelingCommandData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                AttributeConfiguration currentRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(revitIdelingCommandData);
                // With no room configuration the task ends silently; the other two methods show a
                // dialog at this point.
                if (currentRoomAttributeConfiguration == null)
                {
                    return;
                }
                // Loads the room by id with every galteNix attribute the configuration knows, so
                // the matcher can compare them; if several rows come back only the first is used.
                Room room = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId, currentRoomAttributeConfiguration.AllGaltenixAttributes).FirstOrDefault<Room>();
                if (room == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room was not found in model - You are probably not logged in to the same project");
                    return;
                }
                // Collects every room in the schedule, including unplaced ones, which is why the
                // Location check below is needed.
                IList<Autodesk.Revit.DB.Architecture.Room> revitElements = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, revitIdelingCommandData, null);
                RevitSpatialElementSyncManager<Room> revitSpatialElementSyncManager = new RevitSpatialElementSyncManager<Room>(currentRoomAttributeConfiguration, false);
                // Matching a one-item list means LinkedCount is 1 exactly when that room found a
                // Revit partner; 0 sends it to the "not found" branch.
                SyncMatchResultBase<RevitSpatialElement, Room> returnArugment = revitSpatialElementSyncManager.SyncMatch(new List<Room>
				{
					room
				}, revitElements, revitIdelingCommandData, false);
                // A Revit room that exists in the schedule but was never placed has a null
                // Location and cannot be selected or shown.
                if (returnArugment.LinkedCount == 1)
                {
                    SpatialElement revitElement = returnArugment.Linked[0].ExternalElement.RevitElement;
                    if (revitElement.Location != null)
                    {
                        // Clearing first makes the linked room the only selected element before
                        // the view moves to it.
                        ui.ActiveUIDocument.Selection.Elements.Clear();
                        ui.ActiveUIDocument.Selection.Elements.Add(revitElement);
                        ui.ActiveUIDocument.ShowElements(revitElement);
                        return;
                    }
                    TaskDialog.Show("galteNix Revit Plugin", "Room is in schedule but not placed");
                    return;
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room was not found in model");
                    return;
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            // True here only means the task was queued; what happens inside the task is never
            // passed back to the caller.
            errMsg = string.Empty;
            return true;

        }
        /// <summary>
        /// Selects the family instances that match one galteNix room-article occurrence, found by
        /// its quantity_id, inside the linked room.
        /// </summary>
        public bool SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId, out string errMsg)
        {
            if (CSProject.CurrentInstance == null)
            {
                errMsg = "You must log in to galteNix through the Revit Addin to use this function";
                return false;
            }
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate(UIApplication ui)
            {
                if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show("You must have a document (not a family document) open");
                    return;
                }
                // Clearing up front means that any early return below leaves the selection empty
                // instead of keeping earlier elements.
                ui.ActiveUIDocument.Selection.Elements.Clear();
                RevitIdelingCommandData commandData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);
                if (roomConfig == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Unable to find a room configuration");
                    return ;
                }
                var room = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId, roomConfig.AllGaltenixAttributes).FirstOrDefault();
                if (room == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room was not found in model - You are probebly not logged in to the same project");
                    return;
                }
                var articleConfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(commandData);

                var article = CSProject.CurrentInstance.ArticleBuilder.GetItemsByCondition("article_id", "=", articleId, articleConfig.AllGaltenixAttributes).FirstOrDefault();
                if (article == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "FF&E item was not found in model - You are probebly not logged in to the same project");
                    return;
                }
                
                IList<Autodesk.Revit.DB.Architecture.Room> revitRooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, commandData, null /* schedule filter */);
                
                RevitSpatialElementSyncManager<Room> roomSyncManager = new RevitSpatialElementSyncManager<Room>(roomConfig, false);
                SyncMatchResultBase<RevitSpatialElement, Room> spatialElementWrapper = roomSyncManager.SyncMatch(new List<Room>() { room }, revitRooms, commandData, false);
                if (spatialElementWrapper.LinkedCount != 1)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "There is no linked room in the model. Please make sure that you are logged in to the same project in Revit.");
                    return;
                }
                var linkedSpatialElement = spatialElementWrapper.Linked[0];
                var spatialElement = linkedSpatialElement.ExternalElement.RevitElement;
                // Unlike SelectRoomById, an unplaced room only produces a dialog here; the search
                // for instances inside it still goes on.
                if (spatialElement.Location != null)
                {
                    ui.ActiveUIDocument.ShowElements(spatialElement);
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room is in schedule but not placed");
                }
                // Materialised once because the instance list is read twice: to collect symbols
                // for article matching, and to pick instances for occurrence matching.
                var roomExternals = RevitUtils.FamilyInstances(spatialElement, RevitExternalArticleAttributeManager.GetDefaultCategories(commandData)).ToList();
               
                // The comparer treats two family symbols as equal when they agree on the external
                // key attribute of the article configuration.
                var comparer = new ElementTypeComparer(articleConfig.ExternalAttributeKeyDefinition);
                // Grouping by symbol with that comparer leaves one representative symbol per key;
                // for example, five instances of three symbols where two symbols share a key give
                // two candidates.
                var linkedExternalArticles = roomExternals.GroupBy(i => i.Symbol, comparer).Select(g => g.Key);
                RevitArticleSyncManager articleSyncManager = new RevitArticleSyncManager(articleConfig);
                SyncMatchResultBase<RevitArticle, Article> articleWrapper = articleSyncManager.SyncMatch(new List<Article> { article }, linkedExternalArticles, commandData, false);
                if (articleWrapper.LinkedCount != 1)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Family was not found in the model");
                    return;
                }
                var linkedExternalArticle = articleWrapper.Linked[0];
                // Uses the group of external elements when the linked article has one, otherwise
                // wraps the single external element, and takes the Revit symbol of each one that
                // is not null.
                var linkedSymbols = (linkedExternalArticle.ExternalElements ?? new[] { linkedExternalArticle.ExternalElement }).IgnoreNulls().Select(externalArticle => externalArticle.RevitElement);
                
                var externalConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(commandData);
                if (externalConfiguration.KeyAttributeDefinition == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "The attribute configuration that is currently used for family instances is not valid.");
                    return;
                }

                var occurrenceBuilder = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder;
                var occurrenceProperties = occurrenceBuilder.GetDefaultAttributeDefinitions();
                // The occurrence key attribute is added to the default attribute set so the loaded
                // occurrences carry the value the instance matcher compares.
                occurrenceProperties.AddUnique(externalConfiguration.GaltenixAttributeKeyDefinition);
                // Loads the occurrences of the linked room, narrowed by a bound parameter to the
                // linked article's galteNix id.
                var orccurencesOnArticle = occurrenceBuilder.GetRoomArticleOccurrences(linkedSpatialElement.GaltenixItem, Torvoza.Galtenix.Classes.LoadOccurrencesFilter.AllArticleOccurrences, occurrenceProperties, new Torvoza.Galtenix.Classes.Item.DbFilter("occurrence.article_id = :p_article_id", new Dictionary<string, object>{{":p_article_id", linkedExternalArticle.GaltenixItem.Id}}));
                var syncManager = new InstanceSyncManager(GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(commandData));
                IEnumerable<RevitInstance> unmatchedInstances;
                IEnumerable<RoomArticleOccurrence> unmatchedOccurrences;
                // Only instances whose symbol equals one of the linked symbols, under the same
                // comparer, are wrapped and matched against the loaded occurrences.
                var matchedOccurrences = syncManager.MatchGroupOfOccurrences(roomExternals.Where(instance => linkedSymbols.Contains(instance.Symbol, comparer)).Select(instance => new RevitInstance(instance, commandData)), orccurencesOnArticle, out unmatchedInstances, out unmatchedOccurrences).ToList();

                // int.Equals(object) is true only when Value is a boxed int equal to quantityId;
                // the same number boxed as a long or held as a string does not match.
                var matchingOccurrence = matchedOccurrences.FirstOrDefault(matchedOccurrence => matchedOccurrence.GaltenixItem != null && quantityId.Equals(matchedOccurrence.GaltenixItem.GetAttribute("quantity_id").Value));
                // A matched occurrence can hold several groups of instances, so they are flattened
                // into one list; with no matching occurrence the list is empty and the dialog
                // below is shown.
                var selectedInstances = matchingOccurrence == null ? new List<FamilyInstance>() : matchingOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances).Select(instance => instance.RevitElement).ToList();
                if (selectedInstances.Any())
                {
                    // Instances are added to the selection that was cleared at the start of the
                    // task, so only this occurrence's instances end up selected.
                    selectedInstances.ForEach((i) => ui.ActiveUIDocument.Selection.Elements.Add(i));
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", "There are no family instances that match the occurrence");
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Selects every family instance in the linked room whose symbol matches the linked
        /// galteNix article, without narrowing to one occurrence.
        /// </summary>
        public bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg)
        {
            if (CSProject.CurrentInstance == null)
            {
                errMsg = "You must log in to galteNix though the Revit Addin to use this function";
                return false;
            }
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate (UIApplication ui)
            {
                if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show("You must have a document (not a family document) open");
                    return;
                }
                ui.ActiveUIDocument.Selection.Elements.Clear();
                RevitIdelingCommandData commandData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);
                if (roomConfig == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Unable to find a room configuration");
                    return;
                }
                var room = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId, roomConfig.AllGaltenixAttributes).FirstOrDefault();
                if (room == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room was not found in model - You are probebly not logged in to the same project");
                    return;
                }
            
                var articleConfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(commandData);
                var article = CSProject.CurrentInstance.ArticleBuilder.GetItemsByCondition("article_id", "=", articleId, articleConfig.AllGaltenixAttributes).FirstOrDefault();
                if (article == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "FF&E item was not found in model - You are probebly not logged in to the same project");
                    return;
                }

                IList<Autodesk.Revit.DB.Architecture.Room> revitRooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, commandData, null /* schedule filter */);
                RevitSpatialElementSyncManager<Room> roomSyncManager = new RevitSpatialElementSyncManager<Room>(roomConfig, false);
                SyncMatchResultBase<RevitSpatialElement, Room> spatialElementWrapper = roomSyncManager.SyncMatch(new List<Room>() { room }, revitRooms, commandData, false);
                // Everything after this depends on a single linked room; zero links skip directly
                // to the "not found" dialog.
                if (spatialElementWrapper.LinkedCount == 1)
                {
                    var spatialElement = spatialElementWrapper.Linked[0].ExternalElement.RevitElement;
                    if (spatialElement.Location != null)
                    {
                        ui.ActiveUIDocument.ShowElements(spatialElement);
                    }
                    else
                    {
                        TaskDialog.Show("galteNix Revit Plugin", "Room is in schedule but not placed");
                    }
                    // Limited to instances in the room that belong to the default article
                    // categories.
                    var foundElements = RevitUtils.FamilyInstances(spatialElement, RevitExternalArticleAttributeManager.GetDefaultCategories(commandData));
                    IEqualityComparer<FamilySymbol> comparer = new ElementTypeComparer(articleConfig.ExternalAttributeKeyDefinition);
                    var linkedExternalArticles = foundElements.GroupBy(i => i.Symbol, comparer).Select(g => g.Key);
                    RevitArticleSyncManager articleSyncManager = new RevitArticleSyncManager(articleConfig);
                    SyncMatchResultBase<RevitArticle, Article> articleWrapper = articleSyncManager.SyncMatch(new List<Article> { article }, linkedExternalArticles, commandData, false);
                    if (articleWrapper.LinkedCount == 1)
                    {
                        // Only the single ExternalElement of the linked article is read here, not
                        // a group of external elements.
                        var symbol = articleWrapper.Linked[0].ExternalElement.RevitElement;
                        // Equality goes through the key-attribute comparer, so instances of any
                        // symbol sharing the linked symbol's key value are selected too.
                        var familys = foundElements.Where(i => comparer.Equals(i.Symbol, symbol));
                        familys.ForEach((i) => ui.ActiveUIDocument.Selection.Elements.Add(i));
                    }
                    else
                    {
                        TaskDialog.Show("galteNix Revit Plugin", "Family was not found in model");
                    }
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room was not found in model");
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// One of the two ITaskOwner callbacks; the body does nothing, so this class does not
        /// display the waiting message passed with each task.
        /// </summary>
        public void SetTastExecuting(string message)
        {
        }

        /// <summary>
        /// The other ITaskOwner callback; it also has an empty body, so task completion has no
        /// effect on this service.
        /// </summary>
        public void SetTaskFinished()
        {
        }
    }
}
