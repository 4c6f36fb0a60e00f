/*
 * Connects the mediator's selection events to the IFC viewer so that picking articles, systems,
 * occurrences, match results or external items highlights the matching IFC objects, and so that
 * picking an object in the viewer selects it back in the scope. Each handler works out IFC
 * GlobalIds or external ids and passes them to the navigation handler, mostly with
 * HighlightMode.Mark. Lookups that reach the object store or the database go through Async, which
 * takes two delegates: the first computes ids into a captured local and the second hands them to
 * the viewer. HighlightArticleOption switches several handlers between highlighting the rooms that
 * items occur in and highlighting the items themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.ExternalDataSources.Systems;
using Integration.Concepts.Model;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Integration.IFC.Systems;
using Torvoza.Galtenix.MVVM.Multithreading;
using Torvoza.Galtenix.ORM;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using SYVARO.ExternalSystems.OccurrenceComparison;
using RoomMatchResult = Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes.IOccurrenceMatchResult;
using IfcViewerNavigationHandler = Desktop.Ifc.IfcViewerNavigationHandler;

namespace SYVARO.ExternalSystems.ViewModels
{
    public class IfcViewerEventHandler
    {
        /// <summary>
        /// Chooses whether occurrence-related selections highlight their containing room or the
        /// item itself; HighlightArticleOption holds the current choice.
        /// </summary>
        public enum HighlightOccurrenceOption
        {
            RoomOccursIn,
            Item
        }

        private readonly IfcViewerNavigationHandler navigationHandler;
        private readonly Mediator scope;
        private readonly IView view;
        private readonly Func<IIfcObjectStore> getObjectStore;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public IfcViewerEventHandler(IfcViewerNavigationHandler navigationHandler, Mediator scope, IView view, Func<IIfcObjectStore> getObjectStore, IExternalDataSourceRegistry externalDataSourceRegistry)
        {
            this.navigationHandler = navigationHandler;
            this.scope = scope;
            this.view = view;
            this.getObjectStore = getObjectStore;
            this.externalDataSourceRegistry = externalDataSourceRegistry;

            // Subscribes to the After phase of selection changes, so each handler sees the
            // selection once it has been set.
            scope.For<Article>().Selection.Changed.After += OnArticleSelectionChanged;
            scope.For<Domain.System>().Selection.Changed.After += OnSystemSelectionChanged;
            scope.For<Occurrence>().Selection.Changed.After += OnOccurrenceSelectionChanged;
            scope.For<RoomMatchResult>().Selection.Changed.After += OnOccurrenceMatchResultSelectionChanged;
            scope.For<IExternalOccurrence>().Selection.Changed.After += OnExternalItemSelectionChanged;

            // Highlight requests for articles, systems and occurrences only zoom to the top view;
            // match results get their own handler because their zoom depends on
            // HighlightArticleOption.
            scope.For<Article>().Selection.Highlight.After += articles => navigationHandler.ZoomInTop();
            scope.For<Domain.System>().Selection.Highlight.After += articles => navigationHandler.ZoomInTop();
            scope.For<Occurrence>().Selection.Highlight.After += occurrences => navigationHandler.ZoomInTop();
            scope.For<RoomMatchResult>().Selection.Highlight.After += OnHighlightMatchResults;
        }

        /// <summary>
        /// Read at event time by OnHighlightMatchResults, DetermineIds and
        /// OnOccurrenceSelectionChanged, so a change applies to the next event and does not
        /// re-highlight anything by itself.
        /// </summary>
        public HighlightOccurrenceOption HighlightArticleOption {get; set;}

        /// <summary>
        /// Called with a GlobalId and an upper-case IFC type name; it resolves the object and makes
        /// it the scope's IExternalItem selection.
        /// </summary>
        public void GuidSelected(string guid, string type)
        {
            // Written by the first Async delegate and read by the second; it stays null when no
            // object matches.
            IExternalItem externalObject = null;
            Async(
                () =>
                {
                    // Queries the store for the type and its subtypes, filtered by GlobalId, and
                    // takes the first hit.
                    var ifcObject =
                        getObjectStore.Invoke()
                            .GetAllWithSubtypes<IfcObjectDefinition>(type,
                                condition: "GlobalId='{0}'".FormatWith(guid))
                            .FirstOrDefault();
                    if(ifcObject != null)
                    {
                        var allProps = ifcObject.AllExProperties;
                        // IFCSPACE objects are wrapped as rooms, and every other type as a generic
                        // IfcInstance.
                        externalObject = type == "IFCSPACE"
                            ? (IExternalItem) new IfcSpaceOrRoom(ifcObject)
                            : new IfcInstance(ifcObject);
                    }
                },
                () =>
                {
                    // When nothing matched, the current selection and focus are left unchanged.
                    if(externalObject != null)
                    {
                        scope.For<IExternalItem>().Selection.Set(externalObject);
                        scope.Focus.Set(null, typeof (IExternalItem));
                    }
                });
        }

        /// <summary>
        /// Hands both delegates to a TaskController tied to the view's Dispatcher; callers pass the
        /// lookup as the first delegate and the viewer update as the second.
        /// </summary>
        public void Async(Action longStandingAction, Action uiRefreshAction)
        {
            var controller = new TaskController(() => { }, view.Dispatcher);
            controller.Start(longStandingAction, uiRefreshAction);
        }

        private void OnArticleSelectionChanged(IList<Article> articles)
        {
            var source = externalDataSourceRegistry.GetCurrent();
            // With no current external source or no articles, highlights are cleared by passing an
            // empty id list.
            if (source == null || !articles.Any())
            {
                navigationHandler.SetHighlightedObjects(new string[] {}, IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }
            var handler = source.GetObjectHandler<Room, IExternalRoom>();
            // The GlobalId attribute definition is needed to read each linked room's IFC id;
            // without it nothing can be mapped, so highlights are cleared.
            IExternalAttributeDefinition globalIdAttribute = handler.ExternalAttributeManager.GetAllExternalAttributeDefinitions()
                .FirstOrDefault(p => p.StringId == "GlobalId");

            if (globalIdAttribute == null)
            {
                navigationHandler.SetHighlightedObjects(new string[] {}, IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }

            // Loads the rooms that hold at least one occurrence of the selected articles; for
            // articles 4 and 7 the filter reads room.id IN (SELECT room_id FROM occurrence WHERE
            // article_id IN (4,7)).
            var roomsWithOccurrencesOfSelectedArticles =
                DbItemMapperBuilder.Create<Room>().GetItemsDefaultAttributes(new DbFilter("room.id IN (SELECT room_id FROM occurrence WHERE article_id IN ({0}))".FormatWith(articles.Select(a => a.Id).ToArray().Join(","))));

            // Only rooms linked to an external room contribute, each yielding that room's GlobalId
            // value.
            IEnumerable<string> ids = handler.GetMatchResult(roomsWithOccurrencesOfSelectedArticles).Linked.Select(l => l.ExternalElement)
                .Select(o => o.GetElementValue(globalIdAttribute).StringValue);

            navigationHandler.SetHighlightedObjects(ids, IfcViewerNavigationHandler.HighlightMode.Mark);
        }

        private void OnHighlightMatchResults(IList<IOccurrenceMatchResult> matchResults)
        {
            // In RoomOccursIn mode it zooms with clipping and highlights every external instance
            // of the results; in Item mode it only zooms to the top view.
            if(HighlightArticleOption == HighlightOccurrenceOption.RoomOccursIn)
            {
                navigationHandler.ZoomInClip();
                navigationHandler.HighlightObjects(matchResults.SelectMany(egi => egi.ExternalInstances.Select(i => i.Id)), IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }
            navigationHandler.ZoomInTop();
        }

        private void OnExternalItemSelectionChanged(IEnumerable<IExternalItem> externalItems)
        {
            var ids = externalItems.Select(eo => eo.Id);
            // An empty selection leaves the existing highlight in place, whereas the article,
            // occurrence and system handlers clear it.
            if(ids.Any())
            {
                navigationHandler.SetHighlightedObjects(ids, IfcViewerNavigationHandler.HighlightMode.Mark);
            }
        }

        private void OnOccurrenceMatchResultSelectionChanged(IList<RoomMatchResult> roomAndOccurrenceMatchResult)
        {
            var ids = DetermineIds(roomAndOccurrenceMatchResult);

            if(ids.Any())
            {
                navigationHandler.SetHighlightedObjects(ids, IfcViewerNavigationHandler.HighlightMode.Mark);
            }
        }

        /// <summary>
        /// In RoomOccursIn mode, a result with an external room contributes the room id and a
        /// result without one contributes its instance ids; for A and B in room R1 and C with
        /// instances I1 and I2 this gives R1, I1, I2. Each part is distinct on its own, and the two
        /// are concatenated without a further Distinct.
        /// </summary>
        private IEnumerable<string> DetermineIds(IList<RoomMatchResult> matchResult)
        {
            if(HighlightArticleOption == HighlightOccurrenceOption.RoomOccursIn)
            {
                var roomIds = matchResult.Where(r => r.ExternalRoom != null).Select(egi => egi.ExternalRoom.Id).Distinct();
                var occurrenceIds = matchResult.Where(egi => egi.ExternalRoom == null).SelectMany(egi => egi.ExternalInstances.Select(ei => ei.Id)).Distinct();
                return roomIds.Concat(occurrenceIds);
            }
            // In Item mode every instance id of every result is used, with duplicates removed.
            return matchResult.SelectMany(egi => egi.ExternalInstances.Select(ei => ei.Id)).Distinct();
        }

        private void OnOccurrenceSelectionChanged(IList<Occurrence> occurrences)
        {
            // The list is copied because the delegates below read it later.
            var selection = occurrences.ToList();
            // Occurrence selections made in the comparison list pane are left alone here, so the
            // viewer keeps the highlight set through the match-result handlers.
            if(scope.Focus.GetFocusedPaneViewModelType() ==
               typeof (OccurrenceComparison.OccurrenceComparisonListViewModel))
            {
                return;
            }

            var externalSource = externalDataSourceRegistry.GetCurrent();
            if(externalSource == null || !selection.Any())
            {
                navigationHandler.SetHighlightedObjects(new string[] {}, IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }

            // Item mode reads the stored IFC guids of the selected occurrences from the
            // occurrence_guid table.
            if(HighlightArticleOption == HighlightOccurrenceOption.Item)
            {
                IEnumerable<string> guids = new List<string>();
                Async(() =>
                {
                    var occurrenceIds = selection.Select(occurrence => occurrence.Id);
                    if(occurrenceIds.IsNullOrEmpty()) return;

                    // Joins the occurrence ids into the IN list; ids 12 and 15 give WHERE
                    // occurrence_id IN (12,15).
                    var query = Torvoza.Galtenix.Library.CSQLQuery.ExecuteQuery("SELECT occurrence_id, ifc_guid FROM occurrence_guid WHERE occurrence_id IN ({0})".FormatWith(string.Join(",", occurrenceIds)));

                    // When the query fails, guids stays the empty list, so the UI step clears the
                    // highlight.
                    if(query.Success)
                    {
                        guids = query.Select(r => r.GetString("ifc_guid")).ToList();
                    }
                },
                    () => navigationHandler.SetHighlightedObjects(guids.ToList(), IfcViewerNavigationHandler.HighlightMode.Mark));
            }
            else
            {
                // RoomOccursIn mode highlights the linked external rooms of the rooms these
                // occurrences lie in.
                IEnumerable<string> guids = new List<string>();
                Async(() =>
                {
                    var handler = externalSource.GetObjectHandler<Room, IExternalRoom>();
                    IExternalAttributeDefinition globalIdAttribute = handler.ExternalAttributeManager.GetAllExternalAttributeDefinitions()
                        .FirstOrDefault(p => p.StringId == "GlobalId");

                    if (globalIdAttribute == null)
                    {
                        navigationHandler.SetHighlightedObjects(new string[] { }, IfcViewerNavigationHandler.HighlightMode.Mark);
                        return;
                    }

                    // Occurrences without a room are dropped before matching.
                    var rooms = selection.Select(o => o.Room).IgnoreNulls().ToList();

                    var ext = handler.GetMatchResult(rooms).Linked.Select(l => l.ExternalElement);

                    guids = ext.Select(o => o.GetElementValue(globalIdAttribute).StringValue);
                },
                    () => navigationHandler.SetHighlightedObjects(guids, IfcViewerNavigationHandler.HighlightMode.Mark));
            }
        }

        private void OnSystemSelectionChanged(IList<Domain.System> systems)
        {
            var externalSource = externalDataSourceRegistry.GetCurrent();
            if(externalSource == null || !systems.Any())
            {
                navigationHandler.SetHighlightedObjects(new string[] {}, IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }
            // Filled by the first delegate and shown by the second; it stays empty when the
            // handler is not an EdmIfcSystemHandler.
            var selection = new List<string>();
            
            Async(() =>
            {
                var systemList = systems.ToList();
                var objectHandler = externalSource.GetObjectHandler<Domain.System, IExternalSystem>() as EdmIfcSystemHandler;

                if(objectHandler != null)
                {
                    foreach (var matchResult in objectHandler.GetMatchResult(systemList).Linked)
                    {
                        if(matchResult.ExternalElement == null) return;
                        var system = matchResult.ExternalElement as IfcSystem;
                        if(system != null)
                        {
                            // Each linked IfcSystem adds the GlobalIds of its related objects; ids
                            // shared by several systems are added again and not deduplicated.
                            var objectsGlobalIds = system.GetRelatedObjectsGlobalIds();
                            if(objectsGlobalIds != null)
                            {
                                selection.AddRange(objectsGlobalIds.ToList());
                            }
                        }
                    }
                }
            },
            () => navigationHandler.SetHighlightedObjects(selection, IfcViewerNavigationHandler.HighlightMode.Mark));
        }
    }
}
