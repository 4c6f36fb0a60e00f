/*
 * Links selection and highlight events for articles, systems, occurrences, match results and
 * external items to the IFC viewer, turning each selection into IFC global ids that the navigation
 * handler marks, colors or zooms to. Subscriptions exist only while the external data source
 * registry reports a connection: the ConnectionChanged handler adds or removes them as that state
 * flips, and OnUnsubscribeFromEvents removes both. A preference read once in the constructor
 * decides whether selections resolve to matching model items or to the rooms that contain them.
 * Lookups run in the first action given to an async helper, which fills captured locals that the
 * second action then hands to the navigation handler.
 */
namespace Desktop.Ifc.Articles
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using Common.Occurrences.ExternalComparison;

    using Domain;
    using Domain.Services;
    using Domain.Services.Rooms;

    using Frontend.Infrastructure.Notification;
    using global::Infrastructure.Preferences;
    using Frontend.WPF.Multithreading;

    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.Helpers;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;

    using Integration.Concepts.ConnectionStatus;
    using Integration.Concepts.ExternalDataSources;
    using Integration.Concepts.ExternalDataSources.Articles;
    using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
    using Integration.Concepts.ExternalDataSources.Occurrences;
    using Integration.Concepts.ExternalDataSources.Rooms;
    using Integration.Concepts.ExternalDataSources.Systems;
    using Integration.Concepts.Model;
    using Integration.Ifc;
    using Integration.Ifc.Systems;

    using IfcConfigKey = Integration.Ifc.IfcConfigKey;

    using IIfcObjectStore = global::Ifc.Base.IIfcObjectStore;

    /// <summary>
    /// Viewer event handler for the article perspective; the base class receives the Room builder
    /// from the factory along with the shared scope, object store accessor and registry.
    /// </summary>
    [CLSCompliant(false)]
    public class ArticleIfcViewerEventHandler : BaseIfcViewerEventHandler
    {
        #region Fields

        /// <summary>
        /// Builds filtered queries for systems, occurrences and system-occurrence maps in the
        /// occurrence and system lookups below.
        /// </summary>
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

        /// <summary>
        /// Turns occurrences into model global ids for the item-level coloring and for database
        /// system members.
        /// </summary>
        private readonly IArticleOccurrenceService occurrenceService;

        /// <summary>
        /// Kept so AddDbSystemMembers can read the Occurrence column of SystemOccurrenceMap rows.
        /// </summary>
        private readonly IDbItemMapper<SystemOccurrenceMap> systemOccurrenceMapMapper;

        #endregion

        #region Constructors and Destructors

        public ArticleIfcViewerEventHandler(
            Mediator scope,
            Func<IIfcObjectStore> getObjectStore,
            ISqlExecuter executer,
            IAsyncHelper asyncHelper,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IUserPreferenceService preferenceService,
            IArticleOccurrenceService occurrenceService)
            : base(scope, getObjectStore, itemMapperBuilderFactory.Get<Room>(), executer, asyncHelper, externalDataSourceRegistry)
        {
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.occurrenceService = occurrenceService;
            this.systemOccurrenceMapMapper = itemMapperBuilderFactory.Get<SystemOccurrenceMap>().Mapper;

            // The handler is attached before the IsConnected check so later connections still set
            // up subscriptions; if the registry is already connected, setup runs here because the
            // handler only reacts to changes.
            this.ExternalDataSourceRegistry.ConnectionChanged += this.ExternalDataSourceRegistryConnectionChanged;
            if (this.ExternalDataSourceRegistry.IsConnected)
            {
                this.SetupEventSubscription();
            }

            // The preference defaults to true, giving Item mode; false gives Room mode. It is read
            // once, so a later change to the preference does not affect this instance.
            this.HighlightArticleOption = preferenceService.GetPreferenceBool("viewer-highlight-occurrences", true)
                                              ? HighlightOccurrenceOption.Item
                                              : HighlightOccurrenceOption.Room;
        }
        #endregion

        #region Methods

        protected override void OnUnsubscribeFromEvents()
        {
            // The connection handler is detached before teardown so a connection change cannot add
            // the subscriptions back afterwards.
            this.ExternalDataSourceRegistry.ConnectionChanged -= this.ExternalDataSourceRegistryConnectionChanged;
            this.TearDownEventSubscription();
        }

        /// <summary>
        /// When the Article type gains focus, the current article selection is applied again; any
        /// other type is ignored. Nothing happens while disconnected.
        /// </summary>
        protected override void FocusType(Type obj)
        {
            if (!this.ExternalDataSourceRegistry.IsConnected)
            {
                return;
            }

            new SimpleTypeSwitch().Case<Article>(() => this.OnArticleSelectionChanged(this.Scope.For<Article>().Selection.Get()))
                 .CaseDefault(() => { })
                 .Switch(obj, nameof(this.FocusType));
        }

        protected override void ViewerOnViewerReady()
        {
            // Each time the viewer reports ready, navigation returns to the systems view.
            this.NavigationHandler.Reset(IfcViewerNavigationHandler.ViewType.Systems);
        }

        /// <summary>
        /// Keeps the subscriptions in step with the connection state; each change either sets up or
        /// tears down, never both.
        /// </summary>
        private void ExternalDataSourceRegistryConnectionChanged()
        {
            if (this.ExternalDataSourceRegistry.IsConnected)
            {
                this.SetupEventSubscription();
                return;
            }

            this.TearDownEventSubscription();
        }

        /// <summary>
        /// DbColor and ModelColor share the same RGB and differ only in alpha, so database-derived
        /// items are drawn more translucent than model-derived ones; SystemComponentColor is fully
        /// opaque.
        /// </summary>
        private static readonly Color DbColor = Color.FromArgb(100, 241, 97, 38);

        private static readonly Color SystemComponentColor = Color.FromArgb(255, 255, 57, 38);

        private static readonly Color ModelColor = Color.FromArgb(200, 241, 97, 38);

        /// <summary>
        /// Each line here has a matching removal in TearDownEventSubscription; a subscription added
        /// here without one there would outlive a disconnect.
        /// </summary>
        private void SetupEventSubscription()
        {
            this.SelectionEventHandler.Add<Article>(this.OnArticleSelectionChanged);
            this.SelectionEventHandler.Add<Domain.System>(this.OnSystemSelectionChanged);
            this.SelectionEventHandler.Add<Occurrence>(this.OnOccurrenceSelectionChanged);
            this.SelectionEventHandler.Add<IOccurrenceMatchResult>(this.OnOccurrenceMatchResultSelectionChanged);
            this.SelectionEventHandler.Add<IExternalOccurrence>(this.OnExternalItemSelectionChanged);
            this.SelectionEventHandler.Add<IExternalArticle>(this.OnExternalItemSelectionChanged);

            // Highlights of articles and systems only zoom, highlights of occurrences recolor and
            // zoom, and highlights of match results go through OnHighlightMatchResults.
            this.Scope.For<Article>().Selection.Highlight.After += this.ZoomInTopOnHighlight<Article>;
            this.Scope.For<Domain.System>().Selection.Highlight.After += this.ZoomInTopOnHighlight<Domain.System>;
            this.Scope.For<Occurrence>().Selection.Highlight.After += this.ZoomAndSelect;
            this.Scope.For<IOccurrenceMatchResult>().Selection.Highlight.After += this.OnHighlightMatchResults;
        }

        private void TearDownEventSubscription()
        {
            this.SelectionEventHandler.RemoveAllHandlersFor<Article>();
            this.SelectionEventHandler.RemoveAllHandlersFor<Domain.System>();
            this.SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
            this.SelectionEventHandler.RemoveAllHandlersFor<IOccurrenceMatchResult>();
            this.SelectionEventHandler.RemoveAllHandlersFor<IExternalOccurrence>();
            this.SelectionEventHandler.RemoveAllHandlersFor<IExternalArticle>();

            this.Scope.For<Article>().Selection.Highlight.After -= this.ZoomInTopOnHighlight<Article>;
            this.Scope.For<Domain.System>().Selection.Highlight.After -= this.ZoomInTopOnHighlight<Domain.System>;
            this.Scope.For<Occurrence>().Selection.Highlight.After -= this.ZoomAndSelect;
            this.Scope.For<IOccurrenceMatchResult>().Selection.Highlight.After -= this.OnHighlightMatchResults;
        }

        /// <summary>
        /// The highlighted items are not used; any highlight of this type zooms the view to the
        /// top.
        /// </summary>
        private void ZoomInTopOnHighlight<T>(IReadOnlyCollection<T> items)
        {
            this.NavigationHandler.ZoomInTop();
        }

        /// <summary>
        /// In Room mode, finds the rooms that contain the articles, keeps those linked to external
        /// rooms and reads their GlobalId attribute; in Item mode, collects the ids of every
        /// IManyExternalItems on the linked external articles.
        /// </summary>
        private void OnArticleSelectionChanged(IList<Article> articles)
        {
            var externalSource = this.ExternalDataSourceRegistry.GetCurrent();

            // No data source or an empty selection sets the highlighted set to empty instead of
            // leaving a previous highlight in place.
            if (externalSource == null || !articles.Any())
            {
                this.NavigationHandler.SetOnlyTheseObjectsHighlighted(new string[0], IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }

            var roomHandler = externalSource.GetObjectHandler<Room, IExternalRoom>();
            var globalIdAttribute =
                roomHandler.ExternalAttributeManager.GetAllExternalAttributeDefinitions()
                    .FirstOrDefault(p => p.StringId == IfcConfigKey.ToKey("GlobalId"));
            // The GlobalId check comes before the mode test, so Item mode also stops here when the
            // attribute is missing, even though it does not use it.
            if (globalIdAttribute == null)
            {
                this.NavigationHandler.ClearHighlightedAndColoredObjects();
                return;
            }

            // Assigned inside the first action and read in the second; the LINQ queries are
            // deferred, so they are evaluated when the navigation handler enumerates them.
            IEnumerable<string> guids = null;
            this.AsyncHelper.Async(
                this.View,
                () =>
                {
                    if (this.HighlightArticleOption == HighlightOccurrenceOption.Room)
                    {
                        var rooms =
                            this.RoomBuilder.GetItemsDefaultAttributes(RoomFilters.FilterByArticleOccurrsIn(articles));
                        var externalRooms = roomHandler.GetMatchResult(rooms).Linked.Select(l => l.ExternalElement);
                        guids =
                            externalRooms.Select(
                                o => o.GetElementValue(globalIdAttribute).StringValue);
                    }
                    else
                    {
                        var linked = externalSource.GetObjectHandler<Article, IExternalArticle>()
                            .GetMatchResult(articles).Linked;
                        guids = linked.SelectMany(l => l.AllExternalItems.OfType<IManyExternalItems>().SelectMany(e => e.Ids));
                    }
                },
                () => this.NavigationHandler.SetOnlyTheseObjectsHighlighted(guids, IfcViewerNavigationHandler.HighlightMode.Mark));
        }

        /// <summary>
        /// Colors occurrences in three groups: model objects, database-resolved items and system
        /// components, each with its own color after clearing earlier coloring.
        /// </summary>
        private void OnOccurrenceSelectionChanged(IList<Occurrence> occurrences)
        {
            // Copied so the asynchronous work does not depend on the caller's list.
            var selection = occurrences.ToList();

            // While the occurrence match list pane in the article perspective has focus,
            // occurrence selections leave the viewer unchanged.
            if (Scope.Focus.GetFocusedPaneViewModelType() == typeof(OccurrenceMatchListInArticlePerspectivePaneViewModel))
            {
                return;
            }

            var externalSource = this.ExternalDataSourceRegistry.GetCurrent();

            if (externalSource == null || !selection.Any())
            {
                NavigationHandler.SetOnlyTheseObjectsHighlighted(new string[0], IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }

            // The mode is captured before the asynchronous work so the whole run uses one value.
            var mode = HighlightArticleOption;

            // Each group starts empty, so a branch that skips a group leaves nothing colored for
            // it.
            var galtenixItemGuids = Enumerable.Empty<string>();
            var modelObjectGuids = Enumerable.Empty<string>();
            var systemComponentGuids = Enumerable.Empty<string>();

            AsyncHelper.Async(
                View,
                () =>
                    {
                        // Occurrences flagged as system components are split off because they are
                        // resolved and colored separately.
                        var systemComponents = selection.Where(o => o.IsSystemComponent).AsList();
                        if (mode == HighlightOccurrenceOption.Item)
                        {
                            // Item mode: ordinary occurrences resolve to their own guids, and
                            // model objects come from the systems built around any system
                            // components.
                            galtenixItemGuids = this.occurrenceService.GetGuidsForOccurrences(
                                selection.Except(systemComponents));
                            modelObjectGuids = AddSystemAndSystemMemberGuidsIfAny(selection, externalSource);

                            if (systemComponents.Any())
                            {
                                systemComponentGuids = this.occurrenceService
                                    .GetGuidsForOccurrences(systemComponents);
                                // Removing the component guids from the model set keeps each guid
                                // in only one color group.
                                modelObjectGuids = modelObjectGuids.Except(systemComponentGuids).AsList();
                            }
                        }
                        else
                        {
                            // Room mode: collects rooms from systems built around selected
                            // components plus the rooms of every selected occurrence, then
                            // highlights the linked external rooms.
                            var roomsToHighlight = new List<Room>();

                            if (systemComponents.Any())
                            {
                                // Loads the systems whose SystemComponent is one of the selected
                                // system-component occurrences.
                                var systems = itemMapperBuilderFactory.Get<Domain.System>()
                                    .Filter(
                                        w =>
                                        w.Where(sys => sys.SystemComponent)
                                            .In(systemComponents))
                                    .Get()
                                    .ToList();

                                if (systems.Any())
                                {
                                    // Rooms are looked up from the component occurrences, while
                                    // the model guids come from the loaded systems.
                                    roomsToHighlight.AddRange(GetRoomsInSystems(systemComponents));
                                    modelObjectGuids = GetSpacesInModelSystemGuids(externalSource, systems);
                                }
                            }

                            roomsToHighlight.AddRange(GetRoomsForSelection(selection));
                            galtenixItemGuids = GetGuidsForLinkedRoomsInGaltenix(externalSource, roomsToHighlight);
                        }
                    },
                () =>
                    {
                        // Clearing first removes coloring left by the previous selection before
                        // the three groups are applied in this order.
                        NavigationHandler.ClearHighlightedAndColoredObjects();
                        NavigationHandler.ColorObjects(ModelColor, modelObjectGuids);
                        NavigationHandler.ColorObjects(DbColor, galtenixItemGuids);
                        NavigationHandler.ColorObjects(SystemComponentColor, systemComponentGuids);
                    });
        }

        /// <summary>
        /// Finds occurrences that belong, through a SystemOccurrenceMap, to a system whose
        /// component is in the given list, and returns their rooms. Distinct runs before
        /// IgnoreNulls, so any number of room-less occurrences reduce to one null that is then
        /// dropped.
        /// </summary>
        private IEnumerable<Room> GetRoomsInSystems(IEnumerable<Occurrence> systemComponents)
        {
            return itemMapperBuilderFactory.Get<Occurrence>().Filter(filterBuilder =>
                                                                         filterBuilder.WhereExists<SystemOccurrenceMap>(x =>
                                                                                                                            x.Where(map => map.System.SystemComponent)
                                                                                                                             .In(systemComponents)))
                .Including(o => o.Room).Get()
                .Select(o => o.Room)
                .Distinct()
                .IgnoreNulls()
                .AsList();
        }

        /// <summary>
        /// Deferred: rooms are gathered when enumerated, one per distinct room, with occurrences
        /// lacking a room contributing nothing.
        /// </summary>
        private IEnumerable<Room> GetRoomsForSelection(IEnumerable<Occurrence> selection)
        {
            return selection.Select(o => o.Room).Distinct().IgnoreNulls();
        }

        /// <summary>
        /// Resolves rooms to the GlobalId values of their linked external rooms; rooms without a
        /// link add nothing. No rooms or a missing GlobalId attribute gives an empty result.
        /// </summary>
        private IEnumerable<string> GetGuidsForLinkedRoomsInGaltenix(IExternalDataSource externalSource, IEnumerable<Room> roomsToHighlight)
        {
            var returnValues = new List<string>();
            if (roomsToHighlight.Any())
            {
                var roomHandler = externalSource.GetObjectHandler<Room, IExternalRoom>();
                var globalIdAttribute =
                    roomHandler.ExternalAttributeManager.GetAllExternalAttributeDefinitions()
                        .FirstOrDefault(p => p.StringId == IfcConfigKey.ToKey("GlobalId"));

                if (globalIdAttribute == null)
                {
                    return Enumerable.Empty<string>();
                }

                var externalRooms =
                    roomHandler.GetMatchResult(roomsToHighlight).Linked.Select(l => l.ExternalElement);

                returnValues.AddRange(
                    externalRooms.Select(
                        o => o.GetElementValue(globalIdAttribute).StringValue).AsList());
            }

            return returnValues;
        }

        /// <summary>
        /// A null collection is ignored. In Room mode the view clips and marks the ids of each
        /// result's external instances; in Item mode it only zooms to the top.
        /// </summary>
        private void OnHighlightMatchResults(IEnumerable<IOccurrenceMatchResult> matchResults)
        {
            if (matchResults == null)
            {
                return;
            }

            if (HighlightArticleOption == HighlightOccurrenceOption.Room)
            {
                this.NavigationHandler.ZoomInClip();
                NavigationHandler.SetOnlyTheseObjectsHighlighted(
                    matchResults.SelectMany(
                        egi =>
                            {
                                // Null results or results without instances contribute no ids; for
                                // example, one result with instances a and b plus one null result
                                // marks only a and b.
                                if (egi?.ExternalInstances != null)
                                {
                                    return egi.ExternalInstances.Select(i => i.Id);
                                }

                                var noIds = new List<string>();
                                return noIds;
                            }),
                    IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }

            this.NavigationHandler.ZoomInTop();
        }

        /// <summary>
        /// Only items that are IFC external objects have ids the viewer knows; if none remain,
        /// highlighting and coloring are cleared.
        /// </summary>
        private void OnExternalItemSelectionChanged(IEnumerable<IExternalItem> externalItems)
        {
            var guids = externalItems.OfType<Integration.Ifc.Model.IfcExternalObject>().Select(eo => eo.Id).ToList();
            if (guids.Any())
            {
                this.NavigationHandler.SetOnlyTheseObjectsHighlighted(guids, IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }

            this.NavigationHandler.ClearHighlightedAndColoredObjects();
        }

        private void OnOccurrenceMatchResultSelectionChanged(IList<IOccurrenceMatchResult> matchResult)
        {
            // Materialized once so the id queries are not re-run while the viewer enumerates them.
            var guids = this.GetGlobalIdsFromMatchResult(matchResult).ToList();
            this.NavigationHandler.SetOnlyTheseObjectsHighlighted(guids, IfcViewerNavigationHandler.HighlightMode.Mark);
        }

        /// <summary>
        /// Room mode returns the id of each distinct external room, plus the instance ids of
        /// results that have no room. For example, results R1 and R2 in room X and R3 with no room
        /// and instances a and b give X, a, b. Item mode returns all distinct instance ids.
        /// </summary>
        private IEnumerable<string> GetGlobalIdsFromMatchResult(IList<IOccurrenceMatchResult> matchResult)
        {
            if (HighlightArticleOption == HighlightOccurrenceOption.Room)
            {
                var withRoom =
                    matchResult.Where(r => r.ExternalRoom != null).Select(egi => egi.ExternalRoom.Id).Distinct();
                var withoutRoom =
                    matchResult.Where(egi => egi.ExternalRoom == null)
                        .SelectMany(egi => egi.ExternalInstances.Select(ei => ei.Id))
                        .Distinct();
                return withRoom.Concat(withoutRoom);
            }

            return
                matchResult.SelectMany(
                    egi => egi.ExternalInstances.Select(ei => ei.Id)).Distinct();
        }

        /// <summary>
        /// Highlighting occurrences reuses the selection logic for coloring, then zooms to the
        /// colored objects.
        /// </summary>
        private void ZoomAndSelect(IReadOnlyCollection<Occurrence> occurrences)
        {
            this.OnOccurrenceSelectionChanged(occurrences.ToList());
            this.NavigationHandler.ZoomInTopOnColoredObjects();
        }

        #endregion

        /// <summary>
        /// For each system linked to an IfcSystem, collects the global ids of its related
        /// components that are contained in rooms. A handler that is not an IfcSystemHandler, or
        /// links without an IfcSystem element, yield nothing.
        /// </summary>
        private List<string> GetSpacesInModelSystemGuids(
            IExternalDataSource externalSource,
            List<Domain.System> systems)
        {
            var returnValue = new List<string>();

            if (externalSource.GetObjectHandler<Domain.System, IExternalSystem>() is IfcSystemHandler handler)
            {
                foreach (var link in handler.GetMatchResult(systems).Linked)
                {
                    if (link.ExternalElement != null)
                    {
                        var guids = (link.ExternalElement as IfcSystem)?.GetRelatedCompontntsContaindInRoomGlobalIds();
                        if (guids != null)
                        {
                            returnValue.AddRange(guids);
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds related guids and database system members guids if any.
        /// </summary>
        private IEnumerable<string> AddSystemAndSystemMemberGuidsIfAny(IEnumerable<Occurrence> occurrences, IExternalDataSource externalSource)
        {
            // Holds the related model ids of linked systems, followed by database member guids not
            // already present.
            var result = new List<string>();

            // The caller passes the whole selection, so system components are picked out again
            // here; with none, no database query runs.
            var systemComponents = occurrences.Where(o => o.IsSystemComponent).AsList();

            if (systemComponents.Empty())
            {
                return Enumerable.Empty<string>();
            }

            // Loads the systems whose SystemComponent is one of these occurrences.
            var systemFilter = DbFilter.For<Domain.System>(fb => fb.Where(s => s.SystemComponent).In(systemComponents));
            var systems = this.itemMapperBuilderFactory.Get<Domain.System>().GetItems(systemFilter).ToList();

            // Unlike the IfcSystemHandler lookups, this reads related ids through the general
            // handler interface, so it works with any system handler that matches it.
            if (externalSource.GetObjectHandler<Domain.System, IExternalSystem>() is IExternalObjectHandler<Domain.System, IExternalSystem> handler)
            {
                foreach (var link in handler.GetMatchResult(systems).Linked)
                {
                    var relatedObjectsIds = link.ExternalElement?.GetRelatedObjectsGlobalIds();
                    if (relatedObjectsIds != null)
                    {
                        result.AddRange(relatedObjectsIds);
                    }
                }
            }

            // Database members are appended after the model ids and skipped when already present.
            AddDbSystemMembers(systems, result);

            return result;
        }

        /// <summary>
        /// Follows systems to their SystemOccurrenceMap rows, then to the mapped occurrences, and
        /// appends their guids to result without duplicates. DbFilter.NoMatch is used whenever a
        /// list is empty, so the query matches nothing. For example, if result holds g1 and the
        /// members resolve to g1 and g2, only g2 is added.
        /// </summary>
        private void AddDbSystemMembers(List<Domain.System> systems, List<string> result)
        {
            var memberFilter = systems.Any()
                                   ? DbFilter.For<SystemOccurrenceMap>(
                                       filterBuilder => filterBuilder.Where(som => som.System).In(systems))
                                   : DbFilter.NoMatch;
            var memberships = this.itemMapperBuilderFactory.Get<SystemOccurrenceMap>().GetItems(memberFilter);

            // The Occurrence column of each map is read through the mapper property and cast to
            // int, so occurrences are loaded in one query by id.
            var membersFilter = memberships.Any()
                       ? DbFilter.For<Occurrence>(
                           ofb => ofb.Where(o => o.Id).In(memberships.Select(m => (int)m.GetValue(this.systemOccurrenceMapMapper.GetProperty<Occurrence>(x => x.Occurrence)))))
                       : DbFilter.NoMatch;

            var members = this.itemMapperBuilderFactory.Get<Occurrence>().GetItems(membersFilter);

            if (members.Any())
            {
                foreach (var member in this.occurrenceService.GetGuidsForOccurrences(members))
                {
                    // Contains keeps the list free of duplicates while preserving the order in
                    // which guids arrive.
                    if (!result.Contains(member))
                    {
                        result.Add(member);
                    }
                }
            }
        }

        /// <summary>
        /// Highlights selected systems by combining the related object ids of systems linked to an
        /// IfcSystem with the guids of their database member occurrences.
        /// </summary>
        private void OnSystemSelectionChanged(IList<Domain.System> systems)
        {
            var externalSource = this.ExternalDataSourceRegistry.GetCurrent();

            // As with articles, no data source or an empty selection empties the highlighted set.
            if (externalSource == null || !systems.Any())
            {
                this.NavigationHandler.SetOnlyTheseObjectsHighlighted(new string[0], IfcViewerNavigationHandler.HighlightMode.Mark);
                return;
            }

            var selection = new List<string>();
            Async(() =>
                      {
                          // Copied before use so the match lookup and member query work on a fixed
                          // list.
                          var local = systems.ToList();
                          if (externalSource.GetObjectHandler<Domain.System, IExternalSystem>() is IfcSystemHandler
                                  handler)
                          {
                              foreach (var link in handler.GetMatchResult(local).Linked)
                              {
                                  if (link.ExternalElement != null)
                                  {
                                      var guids =
                                          (link.ExternalElement as IfcSystem)?.GetRelatedObjectsGlobalIds();
                                      if (guids != null)
                                      {
                                          selection.AddRange(guids);
                                      }
                                  }
                              }
                          }

                          // Members are added after the model ids, skipping guids the model lookup
                          // already found.
                          this.AddDbSystemMembers(
                              local,
                              selection);
                      },
                      () => this.NavigationHandler.SetOnlyTheseObjectsHighlighted(selection, IfcViewerNavigationHandler.HighlightMode.Mark));
        }
    }
}
