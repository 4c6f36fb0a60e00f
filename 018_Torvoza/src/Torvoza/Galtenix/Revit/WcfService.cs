/*
 * Lets a WCF client ask the running Revit add-in to find a room, an article's instances in that
 * room, or the instances behind one quantity record, and then select or show them in the active
 * model. Each public operation checks only that a project is logged in, hands a closure to
 * GaltenixRevitPlugin.EnqueueOneTimeTask and returns at once. The closure later receives the UI
 * application and resolves the room by its database id. It matches that room against the schedule
 * rooms through RevitSpatialElementSyncManager, and where needed loads the article and matches
 * family types and instances. Results reach the user only as selection, view changes or dialogs,
 * never through the WCF return value.
 */
namespace Torvoza.Galtenix.Revit
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ServiceModel;

    using Integration.Concepts;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Framework.Configuration;
    using AddIns;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;
    using Autodesk.Revit.UI;
    using Domain;
    using Ninject;

    using Torvoza.Galtenix.WCF;
    using Torvoza.Galtenix.Addins;
    using Torvoza.Galtenix.Library;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.Wrappers;
    using Torvoza.Galtenix.Revit.ViewModel;
    using Torvoza.Galtenix.Revit.RevitServices;
    using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
    using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
    using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
    using System.Windows;

    using Room = Torvoza.Galtenix.Classes.Item.Room;
    using RevitRoom = Autodesk.Revit.DB.Architecture.Room;

    #endregion

    /// <summary>WCF service for the galtenixRevitLink</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WcfService : IDbToModelWcfProxy, ITaskOwner
    {

        /// <summary>
        /// Shared instance created on the first GetInstance call; WCF also keeps a single service
        /// object because of InstanceContextMode.Single.
        /// </summary>
        private static WcfService serviceInstance;

        /// <summary>
        /// Returns the cached instance, creating it with the null-coalescing assignment on the
        /// first call only.
        /// </summary>
        public static WcfService GetInstance()
        {
            return serviceInstance ?? (serviceInstance = new WcfService());
        }

        /// <summary>
        /// Selects and zooms to the model room linked to the database room roomId; returns false
        /// only when no project is logged in.
        /// </summary>
        public bool SelectRoomById(int roomId, out string errMsg)
        {
            // Without a current project no room builder exists, so the call is refused before
            // anything is queued.
            if (ProjectBase.CurrentInstance == null)
            {
                errMsg = Language.Language.GetLang("LANG_YOU_MUST_LOG_IN_TO_GALTENIX_THROUGH_THE_REVIT_ADDIN");
                return false;
            }

            // The closure runs when the plugin executes the queued task, not during this call;
            // this instance is passed as the task owner.
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                ui =>
                {
                    // The user clicked on a link without a document chosen!
                    if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                    {
                        // Family documents hold no rooms, so they are rejected like a missing
                        // document.
                        MessageBox.Show(Language.Language.GetLang("LANG_YOU_MUST_HAVE_A_DOCUMENT_OPEN"));
                        return;
                    }

                    // Command data wrapping the active document is what every configuration lookup
                    // and element query below reads from.
                    var commandData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                    var roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);

                    // Here a missing room configuration ends the task silently, unlike the other
                    // two operations, which show a dialog.
                    if (roomConfig == null)
                        return;

                    // Loads the room row with every configured attribute so the matcher can
                    // compare key values; FirstOrDefault yields null when no row has this id.
                    var idSearch = ProjectBase.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId,
                        roomConfig.AllGaltenixDbAttributes).FirstOrDefault();

                    if (idSearch == null)
                    {
                        TaskDialog.Show("galteNix Revit Plugin",
                            Language.Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
                        return;
                    }

                    // Candidate model rooms are all rooms in the schedule, placed or not.
                    var rooms = RevitUtils.GetRevitElements<RevitRoom>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                        commandData);
                    var roomMatcher = new RevitSpatialElementSyncManager<Room>(roomConfig);
                    // Matching a one-item list means LinkedCount can only be 0 or 1, telling
                    // whether this database room has a model counterpart.
                    var roomOccurenceMatch = roomMatcher.SyncMatch(new List<Room> {idSearch}, rooms, commandData, false);

                    if (roomOccurenceMatch.LinkedCount == 1)
                    {
                        var roomSpatial = roomOccurenceMatch.Linked.ElementAt(0).ExternalElement.RevitElement;
                        var roomPoint = roomSpatial.Location;

                        // A scheduled room without a location has never been placed, so there is
                        // nothing to select or show.
                        if (roomPoint != null)
                        {
                            // Selection replaces the current selection with just this room before
                            // the view is moved to it.
                            RevitUtils.SetSelectedElements(ui.ActiveUIDocument,
                                new Collection<Element> {roomSpatial});
                            ui.ActiveUIDocument.ShowElements(roomSpatial);
                        }
                        else
                        {
                            TaskDialog.Show("galteNix Revit Plugin",
                                Language.Language.GetLang("LANG_ROOM_IS_IN_SCHEDULE_BUT_NOT_PLACED"));
                        }
                    }
                    else
                    {
                        TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL"));
                    }
                }, this, null);
            // True here only means the task was queued; failures inside it are reported by
            // dialogs.
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Selects the instances in a room that match the single occurrence whose quantity_id
        /// equals quantityId, for the given article.
        /// </summary>
        public bool SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId, out string errMsg)
        {
            if (ProjectBase.CurrentInstance == null)
            {
                errMsg = Language.Language.GetLang("LANG_YOU_MUST_LOG_IN_TO_GALTENIX_THROUGH_THE_REVIT_ADDIN");
                return false;
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(
                ui =>
                {
                    // The user clicked on a link without a document chosen!
                    if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                    {
                        MessageBox.Show(Language.Language.GetLang("LANG_YOU_MUST_HAVE_A_DOCUMENT_OPEN"));
                        return;
                    }

                    var commandData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                    var roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);

                    if (roomConfig == null)
                    {
                        TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_UNABLE_TO_FIND_A_ROOM_CONFIGURATION"));
                        return;
                    }

                    var idSearch = ProjectBase.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId,
                        roomConfig.AllGaltenixDbAttributes).FirstOrDefault();

                    if (idSearch == null)
                    {
                        TaskDialog.Show("galteNix Revit Plugin",
                            Language.Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
                        return;
                    }

                    // The attribute configuration provider comes from the Ninject container rather
                    // than from the plugin.
                    var config = Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();

                    var articleConfig =
                        config.GetCurrentArticleAttributeConfiguration(
                            new RevitCommandDataWrapper(commandData));
                    // The loader is built from the article key definition and attribute list, with
                    // SQL errors routed to ErrorHandling.ReportOnException.
                    var articleLoader = new PlannedArticleStorageProxyFactory(
                        new SqlExecuter(ErrorHandling.ReportOnException)).Create(
                            articleConfig.GaltenixAttributeKeyDefinition, articleConfig.AllGaltenixDbAttributes, null);

                    // Filters planned articles on Id equal to articleId; null means the article is
                    // not in the project.
                    var articleCode =
                        articleLoader.LoadBy(DbFilter.For<Article>(x => x.Where(a => a.Id).IsEqualTo(articleId)))
                            .FirstOrDefault();

                    if (articleCode == null)
                    {
                        TaskDialog.Show("galteNix Revit Plugin",
                            Language.Language.GetLang("LANG_ITEM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
                        return;
                    }

                    var rooms = RevitUtils.GetRevitElements<RevitRoom>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                        commandData);
                    var roomMatcher = new RevitSpatialElementSyncManager<Room>(roomConfig);
                    var roomOccurenceMatch = roomMatcher.SyncMatch(new List<Room> {idSearch}, rooms, commandData, false);

                    if (roomOccurenceMatch.LinkedCount == 1)
                    {
                        // The linked pair is kept because its database item is needed to load
                        // occurrences later.
                        var linkedRoom = roomOccurenceMatch.Linked[0];
                        var roomSpatial = linkedRoom.ExternalElement.RevitElement;
                        var roomPoint = roomSpatial.Location;

                        if (roomPoint != null)
                        {
                            // The room is only shown, not selected, because the selection is set
                            // to the matched instances further down.
                            ui.ActiveUIDocument.ShowElements(roomSpatial);
                        }
                        else
                        {
                            TaskDialog.Show("galteNix Revit Plugin",
                                Language.Language.GetLang("LANG_ROOM_IS_IN_SCHEDULE_BUT_NOT_PLACED"));
                        }

                        // Family instances inside the room, limited to the default article
                        // categories; materialised because they are enumerated by GroupBy and
                        // again when choosing candidates.
                        var listOfAllArticles =
                            roomSpatial.FamilyInstances(
                                RevitExternalArticleAttributeManager.GetDefaultCategories(commandData)).ToList();

                        // Element types compare equal when their external key parameters match, so
                        // two separate types with identical key values count as one.
                        var comparer = new ElementParameterComparer(articleConfig.ExternalAttributeKeyDefinition);
                        // Grouping instances by type leaves one key per distinct type, e.g.
                        // instances of types A, A and B give two groups with keys A and B.
                        var linkedElements = listOfAllArticles.GroupBy(element => element.GetElementType(), comparer);

                        var syncManager = new RevitArticleSyncManager(articleConfig);
                        // Matches the one article against the distinct types; IgnoreNulls drops
                        // the group of instances that have no type.
                        var match = syncManager.SyncMatch(new List<IAmPlannedArticleInAddOn> {articleCode},
                                linkedElements.Select(grouping => grouping.Key).IgnoreNulls(), commandData, false);

                        // Zero or several linked types both end the task, since no single article
                        // type can be chosen.
                        if (match.LinkedCount != 1)
                        {
                            TaskDialog.Show("galteNix Revit Plugin",
                                Language.Language.GetLang("LANG_ITEM_WAS_NOT_FOUND_IN_THE_MODEL"));
                            return;
                        }

                        var linkedArticle = match.Linked[0];
                        // Uses the full set of linked external types when present, otherwise the
                        // single linked one, with nulls removed.
                        var linkedExternalArticles =
                            (linkedArticle.ExternalElements ?? new[] {linkedArticle.ExternalElement})
                                .IgnoreNulls()
                                .Select(article => article.RevitElement);
                        var galtenixOccurrenceConfig =
                                        GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(
                                            new RevitCommandDataWrapper(commandData));

                        // Without a key attribute definition occurrences cannot be matched to
                        // instances, so the task stops here.
                        if (galtenixOccurrenceConfig.KeyAttributeDefinition == null)
                        {
                            TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_THE_ATTRIBUTE_CONFIGURATION_THAT_IS_CURRENTLY_USED_NOT_VALID"));
                            return;
                        }

                        var builder = ProjectBase.CurrentInstance.RoomArticleOccurrenceBuilder;
                        var extraAttributeDefinitions = builder.GetDefaultAttributeDefinitions();
                        // AddUnique makes the occurrences carry the key attribute without adding
                        // it twice when it is already a default.
                        extraAttributeDefinitions.AddUnique(galtenixOccurrenceConfig.GaltenixAttributeKeyDefinition);
                        // Loads only this room's occurrences whose article_id equals the linked
                        // article's id, passed as a bound parameter.
                        var galtenixOccurrencesForArticle = builder.GetRoomArticleOccurrences(linkedRoom.GaltenixItem,
                            LoadOccurrencesFilter.Standard,
                            extraAttributeDefinitions,
                            new DbFilter("occurrence.article_id = :p_article_id",
                                new Dictionary<string, object> { { ":p_article_id", linkedArticle.GaltenixItem.Id } }));

                        var occurrenceConfig =
                            GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(
                                new RevitCommandDataWrapper(commandData));
                        // The lambda returns the same configuration for every occurrence.
                        var instanceMatcher = new InstanceSyncManager<RoomArticleOccurrence>(occurrenceConfig, x => occurrenceConfig);

                        IEnumerable<RevitInstance> unmatchedInstances;
                        IEnumerable<RoomArticleOccurrence> unmatchedOccurrences;
                        // Candidates are the room's instances whose type equals any linked type
                        // under the comparer, each wrapped as a RevitInstance, grouped by
                        // parameters and matched to the loaded occurrences.
                        var cat =
                            instanceMatcher.MatchGroupOfOccurrences(
                                    listOfAllArticles.Where(instance => linkedExternalArticles.Contains(instance.GetElementType(), comparer)).Select(instance => new RevitInstance(instance, false)),
                                    galtenixOccurrencesForArticle, out unmatchedInstances, out unmatchedOccurrences,
                                        new InstancesGrouperByParams<RevitInstance, RoomArticleOccurrence>()).ToList();

                        // int.Equals(object) is true only for a boxed int with the same value, so
                        // a quantity_id stored as another numeric type or as text never matches.
                        var matchedCat =
                            cat.FirstOrDefault(
                                matchedOccurrence => matchedOccurrence.GaltenixItem != null && 
                                quantityId.Equals(matchedOccurrence.GaltenixItem.GetAttribute("quantity_id").Value));

                        // Flattens every group of instances attached to the chosen occurrence; no
                        // matching occurrence gives an empty list.
                        var elementsForRevitSelection =
                                         matchedCat != null ?
                                            matchedCat.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances)
                                            .Select(instance => instance.RevitElement).ToList()
                                         :
                                            new List<Element>();

                        // An empty list leads to the dialog rather than clearing the current
                        // selection.
                        if (elementsForRevitSelection.Any())
                        {
                            RevitUtils.SetSelectedElements(ui.ActiveUIDocument, elementsForRevitSelection);
                        }
                        else
                        {
                            TaskDialog.Show("galteNix Revit Plugin",
                                            Language.Language.GetLang("LANG_THERE_ARE_NO_INSTANCES_THAT_MATCH_THE_OCCURRENCE"));
                        }
                    }
                    else
                    {
                        // Reached when the database room has no counterpart among the schedule
                        // rooms.
                        TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_THERE_IS_NO_LINKED_ROOM_IN_THE_MODEL"));
                    }
                }, this, null);
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Selects every instance in the room whose family type matches the given article.
        /// </summary>
        public bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg)
        {
            if (ProjectBase.CurrentInstance == null)
            {
                errMsg = Language.Language.GetLang("LANG_YOU_MUST_LOG_IN_TO_GALTENIX_THROUGH_THE_REVIT_ADDIN");
                return false;
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(
                ui =>
                {
                    // The user clicked on a link without a document chosen!
                    if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                    {
                        MessageBox.Show(Language.Language.GetLang("LANG_YOU_MUST_HAVE_A_DOCUMENT_OPEN"));
                        return;
                    }

                    var commandData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                    var roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);

                    if (roomConfig == null)
                    {
                        TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_UNABLE_TO_FIND_A_ROOM_CONFIGURATION"));
                        return;
                    }

                    var idSearch = ProjectBase.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId,
                        roomConfig.AllGaltenixDbAttributes).FirstOrDefault();

                    if (idSearch == null)
                    {
                        TaskDialog.Show("galteNix Revit Plugin",
                            Language.Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
                        return;
                    }

                    var config = Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();

                    var articleConfig =
                        config.GetCurrentArticleAttributeConfiguration(
                            new RevitCommandDataWrapper(commandData));
                    var articleLoader = new PlannedArticleStorageProxyFactory(
                        new SqlExecuter(ErrorHandling.ReportOnException)).Create(
                            articleConfig.GaltenixAttributeKeyDefinition, articleConfig.AllGaltenixDbAttributes, null);

                    var articleCode =
                        articleLoader.LoadBy(DbFilter.For<Article>(x => x.Where(a => a.Id).IsEqualTo(articleId)))
                            .FirstOrDefault();

                    if (articleCode == null)
                    {
                        TaskDialog.Show("galteNix Revit Plugin",
                            Language.Language.GetLang("LANG_ITEM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
                        return;
                    }

                    var rooms = RevitUtils.GetRevitElements<RevitRoom>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                        commandData);
                    var roomMatcher = new RevitSpatialElementSyncManager<Room>(roomConfig);
                    var roomOccurenceMatch = roomMatcher.SyncMatch(new List<Room> {idSearch}, rooms, commandData, false);

                    if (roomOccurenceMatch.LinkedCount == 1)
                    {
                        var roomSpatial = roomOccurenceMatch.Linked[0].ExternalElement.RevitElement;
                        var roomPoint = roomSpatial.Location;

                        if (roomPoint != null)
                        {
                            ui.ActiveUIDocument.ShowElements(roomSpatial);
                        }
                        else
                        {
                            TaskDialog.Show("galteNix Revit Plugin",
                                Language.Language.GetLang("LANG_ROOM_IS_IN_SCHEDULE_BUT_NOT_PLACED"));
                        }

                        // Held as an array because it is enumerated for grouping and again for the
                        // final selection.
                        var listOfAllArticles =
                            roomSpatial.FamilyInstances(
                                RevitExternalArticleAttributeManager.GetDefaultCategories(commandData)).ToArray();

                        var comparer = new ElementParameterComparer(articleConfig.ExternalAttributeKeyDefinition);
                        var linkedElements = listOfAllArticles.GroupBy(element => element.GetElementType(), comparer);

                        var syncManager = new RevitArticleSyncManager(articleConfig);
                        var match = syncManager.SyncMatch(new List<IAmPlannedArticleInAddOn> {articleCode},
                                linkedElements.Select(grouping => grouping.Key).IgnoreNulls(), commandData, false);

                        // Exactly one linked type is needed; otherwise the family is reported as
                        // missing.
                        if (match.LinkedCount == 1)
                        {
                            var item = match.Linked[0];

                            // The one family type linked to the article.
                            var familyType = item.ExternalElement.RevitElement;

                            // Selection uses the comparer, so instances of other types whose key
                            // parameters equal this type's are selected too.
                            RevitUtils.SetSelectedElements(ui.ActiveUIDocument,
                                listOfAllArticles.Where(i => comparer.Equals(i.GetElementType(), familyType))
                                    .ToList());
                        }
                        else
                        {
                            TaskDialog.Show("galteNix Revit Plugin",
                                Language.Language.GetLang("LANG_FAMILY_WAS_NOT_FOUND_IN_MODEL"));
                        }
                    }
                    else
                    {
                        TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL"));
                    }
                }, this, null);
            // As in the other operations, success means only that the task was queued.
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Task-owner callbacks do nothing here, so queued tasks report no progress to this
        /// service.
        /// </summary>
        public void SetTastExecuting(string message) { }

        public void SetTaskFinished() { }
    }
}
