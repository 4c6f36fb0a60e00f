/*
 * Lets an outside caller, over WCF, select a room, a space or modelled article instances in the
 * open Revit model. Each public method only checks that a galteNix project is loaded through
 * ProjectBase.CurrentInstance. It then queues a one-time task with GaltenixRevitPlugin and returns
 * straight away. The queued private task runs later with the UIApplication. It loads the galteNix
 * record, matches it to Revit elements through the sync managers, and then either selects and
 * shows the elements or opens a dialog. So a true return only means the request was queued, and
 * any later failure is shown inside Revit, never reported back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Desktop.Common.Wcf;
using Languages;
using Domain;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Wrappers;
using Infrastructure.Extensions;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.Revit.WCF
{
    using ElementType = Autodesk.Revit.DB.ElementType;
    using Language = Languages.Language;
    /// <summary>
    /// InstanceContextMode.Single makes WCF serve every call with one object, which matches the
    /// static instance handed out by GetInstance.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.Single)]
    public class WcfService : IDbToModelWcfProxy, ITaskOwner
    {
        /// <summary>
        /// Created on the first call to GetInstance and kept for the life of the process.
        /// </summary>
        private static WcfService serviceInstance;

        /// <summary>
        /// The first call creates the instance and stores it; later calls return the stored object.
        /// </summary>
        public static WcfService GetInstance() => serviceInstance ?? (serviceInstance = new WcfService());

        /// <summary>
        /// Returns false with a localized message only when no project is loaded. Otherwise it
        /// returns true with an empty message, even if the room is later not found.
        /// </summary>
        public bool SelectRoomById(int roomId, out string errMsg)
        {
            if (ProjectBase.CurrentInstance == null)
            {
                errMsg = Language.GetLang("LANG_YOU_MUST_LOG_IN_TO_GALTENIX_THROUGH_THE_REVIT_ADDIN");
                return false;
            }

            // The lambda captures roomId, so the lookup happens when the plugin runs the task, not
            // now. Passing this as owner routes task status to SetTaskExecuting and
            // SetTaskFinished.
            GaltenixRevitPlugin.EnqueueOneTimeTask(new Action<UIApplication>(ui => SelectRoomByIdTask(ui, roomId)), owner: this);
            errMsg = string.Empty;

            return true;
        }

        /// <summary>
        /// roomId may be null, and then only the article and the GUIDs decide what gets selected.
        /// </summary>
        public bool SelectOccurrenceByIfcGuid(int? roomId, int articleId, IEnumerable<string> ifcGuids, out string errMsg)
        {
            errMsg = string.Empty;

            if (ProjectBase.CurrentInstance == null)
            {
                errMsg = Language.GetLang("LANG_YOU_MUST_LOG_IN_TO_GALTENIX_THROUGH_THE_REVIT_ADDIN");
                return false;
            }

            // ifcGuids is captured, not copied. It is enumerated when the task runs, once per
            // candidate instance inside Contains, so a deferred sequence is evaluated at that
            // later time.
            GaltenixRevitPlugin.EnqueueOneTimeTask(new Action<UIApplication>(ui => SelectOccurrenceByIfcGuidTask(ui, roomId, articleId, ifcGuids)), owner: this);

            return true;
        }

        /// <summary>
        /// Like SelectRoomById, true here only means the room-and-article task was queued.
        /// </summary>
        public bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg)
        {
            if (ProjectBase.CurrentInstance == null)
            {
                errMsg = Language.GetLang("LANG_YOU_MUST_LOG_IN_TO_GALTENIX_THROUGH_THE_REVIT_ADDIN");
                return false;
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(new Action<UIApplication>(ui => SelectOccurrenceByRoomAndArticleTask(ui, roomId, articleId)), owner: this);

            errMsg = string.Empty;
            return true;
        }

        public void SetTaskExecuting(string message)
        {

        }

        public void SetTaskFinished()
        {

        }

        /// <summary>
        /// Tries to link the galteNix room to a Revit Room first and then to a Space. If the match
        /// is placed, it selects it and zooms to it; otherwise it explains in a dialog why nothing
        /// was shown.
        /// </summary>
        private static void SelectRoomByIdTask(UIApplication ui, int roomId)
        {
            // Every task repeats this guard because the active document can change between queuing
            // and running. Family documents hold no rooms or spaces.
            if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
            {
                System.Windows.MessageBox.Show(Language.GetLang("LANG_YOU_MUST_HAVE_A_DOCUMENT_OPEN"));
                return;
            }

            var revitCommandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);

            var roomConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(revitCommandData);
            var spaceConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(revitCommandData);

            // Collects the key definitions of both configurations, drops the missing ones and
            // keeps one per StringId. If both configurations use the same key, it is loaded once.
            // If neither configuration exists, the sequence is empty.
            var attributeDefinitions = new[]
            {
                roomConfiguration?.GaltenixAttributeKeyDefinition,
                spaceConfiguration?.GaltenixAttributeKeyDefinition
            }.IgnoreNulls().DistinctByOrEmpty(x => x.StringId);

            Domain.Room room = ProjectBase.CurrentInstance.RoomBuilder.GetItem(roomId, attributeDefinitions);

            if (room == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_YOU_MUST_HAVE_A_DOCUMENT_OPEN"));
                return;
            }

            // The space lookup runs only when no room configuration exists or no single room
            // matched, so a matching room always wins over a matching space.
            SpatialElement linkedElement = roomConfiguration != null ? GetLinkedRoom(revitCommandData, roomConfiguration, room) : null;
            
            if (linkedElement == null)
            {
                linkedElement = spaceConfiguration != null ? GetLinkedSpace(revitCommandData, spaceConfiguration, room) : null;
            }

            if (linkedElement != null)
            {
                // A scheduled element with no Location is treated as not placed. It can't be
                // selected or zoomed to, so the user gets a message instead.
                if (linkedElement.Location != null)
                {
                    ui.ActiveUIDocument.SetSelectedElements(new Collection<Autodesk.Revit.DB.Element> { linkedElement });
                    ui.ActiveUIDocument.ShowElements(linkedElement);
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ROOM_IS_IN_SCHEDULE_BUT_NOT_PLACED"));
                }
            }
            else
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL"));
            }
        }

        /// <summary>
        /// Matches one galteNix room against every scheduled Revit Room using the configured key
        /// attributes. Anything other than exactly one link, zero or several, yields null rather
        /// than a guess.
        /// </summary>
        private static SpatialElement GetLinkedRoom(IRevitCommandData commandData, IAttributeConfiguration config, Domain.Room galteNixRoom)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            // AllInSchedule also brings back unplaced rooms. Callers separate those by checking
            // Location.
            var rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, commandData, null);
            var rsem = new RevitSpatialElementSyncManager<Domain.Room>(config);
            var syncResult = rsem.SyncMatch(new List<Domain.Room> { galteNixRoom }, rooms, commandData);

            if (syncResult.LinkedCount != 1)
            {
                return null;
            }

            return (SpatialElement) syncResult.Linked[0].ExternalElement.RevitElement;
        }

        /// <summary>
        /// Same matching as GetLinkedRoom, but against MEP spaces. The galteNix side is still a
        /// Domain.Room, so one galteNix room can map to either kind of Revit element.
        /// </summary>
        private static SpatialElement GetLinkedSpace(IRevitCommandData commandData, IAttributeConfiguration config, Domain.Room galteNixRoom)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            var spaces = RevitUtils.GetRevitElements<Space>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, commandData, null);
            var rsem = new RevitSpatialElementSyncManager<Domain.Room>(config);
            var syncResult = rsem.SyncMatch(new [] { galteNixRoom }, spaces, commandData);

            if (syncResult.LinkedCount != 1)
            {
                return null;
            }

            return (SpatialElement) syncResult.Linked[0].ExternalElement.RevitElement;
        }

        /// <summary>
        /// Finds the Revit type linked to the article, takes that type's instances whose IFC GUID
        /// is in ifcGuids, selects them, and zooms to the linked room when one is placed.
        /// </summary>
        private static void SelectOccurrenceByIfcGuidTask(UIApplication ui, int? roomId, int articleId, IEnumerable<string> ifcGuids)
        {
            if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
            {
                System.Windows.MessageBox.Show(Language.GetLang("LANG_YOU_MUST_HAVE_A_DOCUMENT_OPEN"));
                return;
            }

            var revitCommandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
            Maybe<SpatialElement> linkedRoom = Maybe<SpatialElement>.Nothing;

            if (roomId.HasValue)
            {
                // The room is optional here. If its lookup fails, the error is dropped and
                // linkedRoom stays Nothing, which only changes what gets zoomed to.
                Result<SpatialElement> roomResult = GetLinkedModelledRoom(roomId.Value, revitCommandData);
                linkedRoom = roomResult.HasValue ? roomResult.Value : Maybe<SpatialElement>.Nothing;
            }

            // Without a linked article type nothing can be selected. The Result already holds
            // localized text, so it is shown as is.
            Result<ElementType> linkedArticleResult = GetLinkedModelledArticle(articleId, revitCommandData);
            if (!linkedArticleResult.HasValue)
            {
                TaskDialog.Show("galteNix Revit Plugin", linkedArticleResult.Exception);
                return;
            }

            ElementType elementType = linkedArticleResult.Value;
            IList<Autodesk.Revit.DB.Element> instances = GetModelledInstancesByArticle(elementType, ui.ActiveUIDocument.Document).ToList();
            // The GUID is computed from each instance rather than read from the galteNix data.
            // Only instances whose computed value appears in ifcGuids are kept.
            IList<Autodesk.Revit.DB.Element> filteredInstances = instances.Where(instance => ifcGuids.Contains(IfcGuid.ToIfcGuid(instance))).ToList();

            if (filteredInstances.Any())
            {
                ui.ActiveUIDocument.SetSelectedElements(filteredInstances);

                // When a placed room is known, the view zooms to the room so the selected
                // instances are seen in context. Otherwise it fits all the selected instances.
                if (linkedRoom.HasValue && linkedRoom.Value.Location != null)
                {
                    ui.ActiveUIDocument.ShowElements(linkedRoom.Value.Id);
                }
                else
                {
                    ui.ActiveUIDocument.ShowElements(filteredInstances.Select(x => x.Id).ToList());
                }
            }
            else
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_THERE_ARE_NO_INSTANCES_THAT_MATCH_THE_OCCURRENCE"));
            }
        }

        /// <summary>
        /// Links the galteNix room to a Revit Room, zooms to it if placed, and then selects the
        /// family instances in that room whose type matches the article. Unlike SelectRoomByIdTask,
        /// spaces are never tried here.
        /// </summary>
        private static void SelectOccurrenceByRoomAndArticleTask(UIApplication ui, int roomId, int articleId)
        {
            if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
            {
                System.Windows.MessageBox.Show(Language.GetLang("LANG_YOU_MUST_HAVE_A_DOCUMENT_OPEN"));
                return;
            }

            var revitCommandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);

            IAttributeConfigurationExtended roomConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(revitCommandData);
            if (roomConfiguration == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_UNABLE_TO_FIND_A_ROOM_CONFIGURATION"));
                return;
            }
            // Loads every galteNix attribute in the room configuration, not just the key, so the
            // sync match has all the values it compares.
            Domain.Room galteNixRoom = ProjectBase.CurrentInstance.RoomBuilder.GetItem(roomId, roomConfiguration.AllGaltenixDbAttributes);
            if (galteNixRoom == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
                return;
            }

            // The article configuration comes from the DI container. Both the storage below and
            // the type comparer depend on it.
            IDefaultAttributeConfigurationProvider provider = Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            IAttributeConfigurationExtended configuration = provider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(revitCommandData));

            var storage = new PlannedArticleStorageProxyFactory().Create(configuration.GaltenixAttributeKeyDefinition, configuration.AllGaltenixDbAttributes,
                null);

            // Filters by primary key, so at most one article is expected; FirstOrDefault turns no
            // result into null.
            Article article = storage.LoadBy(Infrastructure.ORM.DbFilter.For<Article>(x => x.Where(a => a.Id).IsEqualTo(articleId))).FirstOrDefault();

            if (article == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ITEM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
                return;
            }

            IEnumerable<Autodesk.Revit.DB.Architecture.Room> rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, revitCommandData, null);
            var syncManager = new RevitSpatialElementSyncManager<Domain.Room>(roomConfiguration);
            var roomSyncResult = syncManager.SyncMatch(new List<Domain.Room> {galteNixRoom}, rooms, revitCommandData);

            // Exactly one linked room is required, the same rule GetLinkedRoom uses.
            if (roomSyncResult.LinkedCount == 1)
            {
                var room = (SpatialElement) roomSyncResult.Linked[0].ExternalElement.RevitElement;

                // An unplaced room only skips the zoom. Execution still goes on to collect
                // instances and select them.
                if (room.Location != null)
                {
                    ui.ActiveUIDocument.ShowElements(room);
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ROOM_IS_IN_SCHEDULE_BUT_NOT_PLACED"));
                }

                // Only family instances in the room that belong to the default article categories
                // become candidates.
                Autodesk.Revit.DB.Element[] instances = room.
                    FamilyInstances(RevitExternalArticleAttributeManager.GetDefaultCategories(revitCommandData)).ToArray();

                // Treats two element types as equal when their external key parameters match. This
                // lets the grouping below merge distinct Revit types that carry the same key
                // values.
                var comparer = new ElementParameterComparer(configuration.ExternalAttributeKeyDefinition);

                // Group the element insances into equal types and find the specific type to work with
                IEnumerable<IGrouping<ElementType, Autodesk.Revit.DB.Element>> elementTypeGroups = instances.GroupBy<Autodesk.Revit.DB.Element, ElementType>(element => element.GetElementType(), comparer);

                // One representative type per group is matched against the article. IgnoreNulls
                // drops the key for instances that have no element type.
                var articleSyncManager = new RevitArticleSyncManager(configuration);
                SyncMatchResult<RevitArticle, Article> articleSyncResult = articleSyncManager.SyncMatch(
                    new List<Article> { article }, elementTypeGroups.Select(g => g.Key).IgnoreNulls(), revitCommandData);

                if (articleSyncResult.LinkedCount == 1)
                {
                    ElementType elementType = articleSyncResult.Linked.Select(x => x.ExternalElement).Select(x => x.RevitElement).First();

                    // Selects through the comparer, not by type id. For example, if types A and B
                    // share the key value and A was matched, instances of both A and B are
                    // selected.
                    ui.ActiveUIDocument.SetSelectedElements(instances.Where(i => comparer.Equals(i.GetElementType(), elementType)).ToList());
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_FAMILY_WAS_NOT_FOUND_IN_MODEL"));
                }
            }
            else
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL"));
            }
        }

        /// <summary>
        /// Reports failures as language keys inside the Result instead of throwing. Its one caller
        /// ignores those errors.
        /// </summary>
        private static Result<SpatialElement> GetLinkedModelledRoom(int roomId, IRevitCommandData commandData)
        {
            IAttributeConfigurationExtended configuration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);

            if (configuration == null)
            {
                return Result<SpatialElement>.Error("LANG_UNABLE_TO_FIND_A_ROOM_CONFIGURATION");
            }

            // If the galteNix room can't be loaded, the lookup stops here before any Revit
            // elements are collected.
            Domain.Room galteNixRoom = ProjectBase.CurrentInstance.RoomBuilder.GetItem(roomId, configuration.AllGaltenixDbAttributes);
            if (galteNixRoom == null)
            {
                return Result<SpatialElement>.Error("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN");
            }

            IEnumerable<Autodesk.Revit.DB.Architecture.Room> rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(
                RevitObjectFilter.RevitObjectFilterType.AllInSchedule, commandData, null);

            var syncManager = new RevitSpatialElementSyncManager<Domain.Room>(configuration);
            // The same single-room match used elsewhere; the result is accepted only when
            // LinkedCount is exactly 1.
            SyncMatchResult<RevitSpatialElement, Domain.Room> roomSyncResult = syncManager.SyncMatch(new List<Domain.Room> {galteNixRoom}, rooms, commandData);

            if (roomSyncResult.LinkedCount != 1)
            {
                return Result<SpatialElement>.Error("LANG_THERE_IS_NO_LINKED_ROOM_IN_THE_MODEL");
            }

            LinkedItemBase<RevitSpatialElement, Domain.Room> linkedRoom = roomSyncResult.Linked[0];
            return Result<SpatialElement>.OK(linkedRoom.ExternalElement.RevitElement);
        }

        /// <summary>
        /// Matches the article against every element type in the document, not just those in one
        /// room. Errors come back as already localized text.
        /// </summary>
        private static Result<ElementType> GetLinkedModelledArticle(int articleId, IRevitCommandData commandData)
        {
            IDefaultAttributeConfigurationProvider provider = Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            IAttributeConfigurationExtended configuration = provider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(commandData));

            var storage = new PlannedArticleStorageProxyFactory().Create(configuration.GaltenixAttributeKeyDefinition, configuration.AllGaltenixDbAttributes,
                null);

            // Loads by Id as in SelectOccurrenceByRoomAndArticleTask, so a missing article becomes
            // null and then an error Result.
            Article article = storage.LoadBy(Infrastructure.ORM.DbFilter.For<Article>(x => x.Where(a => a.Id).IsEqualTo(articleId))).FirstOrDefault();

            if (article == null)
            {
                return Result<ElementType>.Error(Language.GetLang("LANG_ITEM_WAS_NOT_FOUND_IN_MODEL_NOT_LOGGED_IN"));
            }

            // Collects element types only, no instances. This is the pool the article sync manager
            // chooses from.
            var collector = new FilteredElementCollector(commandData.Document);
            // Revit element types pool
            IList<ElementType> elementTypes = collector.
                WhereElementIsElementType().
                ToElements().
                OfType<ElementType>().
                ToList();

            var articleSyncManager = new RevitArticleSyncManager(configuration);
            var articleSyncResult = articleSyncManager.SyncMatch(new List<Article> { article }, elementTypes.IgnoreNulls(), commandData);
            
            // Zero or several matching types both count as not found, because the caller needs one
            // type to select instances by.
            if (articleSyncResult.LinkedCount != 1)
            {
                return Result<ElementType>.Error(Language.GetLang("LANG_ITEM_WAS_NOT_FOUND_IN_THE_MODEL"));
            }

            //Modelled article elementtype is articles driving element
            ElementType modelledArticleItem = articleSyncResult.Linked.Select(x => x.ExternalElement).Select(x => x.RevitElement).First();

            return Result<ElementType>.OK(modelledArticleItem);
        }

        /// <summary>
        /// Returns the instances whose type parameter equals the given type's id. Because the
        /// collector is lazy, the query runs when the result is enumerated; the caller does that
        /// with ToList.
        /// </summary>
        private static IEnumerable<Autodesk.Revit.DB.Element> GetModelledInstancesByArticle(ElementType elementType, Autodesk.Revit.DB.Document document)
        {
            // ELEM_TYPE_PARAM holds each instance's type id, and the numeric-equals rule compares
            // it with elementType.Id.
            var provider = new ParameterValueProvider(new ElementId(BuiltInParameter.ELEM_TYPE_PARAM));
            var filter = new FilterElementIdRule(provider, new FilterNumericEquals(), elementType.Id);
            var elementParameterFilter = new ElementParameterFilter(filter);
            FilteredElementCollector collector = new FilteredElementCollector(document);
            // Limiting to the type's category and to non-type elements narrows the collector
            // before the parameter filter checks each element.
            IEnumerable<Autodesk.Revit.DB.Element> instances = collector.WhereElementIsNotElementType().OfCategoryId(elementType.Category.Id).WherePasses(elementParameterFilter);

            return instances;
        }
    }
}
