/*
 * Shows the occurrences that belong to whatever the user last selected in another pane: article
 * levels, articles, classification entries, systems, system-component occurrences, external
 * articles or projects. Each selection handler records the selected type in LastRefreshedBy and
 * then either loads the list through a filter built for that selection or clears both the list and
 * the context filter when nothing usable is selected. PopulateListByType replays the handler for a
 * given type from the scope's current selection, and the initial data load, focus changes and
 * RefreshOccurrencesEvent all go through it. Product selection only highlights matching rows and
 * never reloads. Every subscription made in OnSubscribeToEvents has a matching removal in
 * OnUnsubscribeFromEvents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Desktop.Common.Events;
using Desktop.Common.FilterConditions;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.PaneTitles;
using Desktop.Common.Perspective;
using Desktop.Common.Products;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Office;
using Languages;

namespace Desktop.Common.Occurrences
{
    /// <summary>Viewmodel for populating list of <see cref="Occurrence"/>s.</summary>
    public class OccurrenceListViewModel : ListViewModel<Occurrence, OccurrenceListItemViewModel>
    {
        /// <summary>
        /// Supplies the filters for occurrences inside selected systems and inside the systems of
        /// selected system-component occurrences.
        /// </summary>
        private readonly ISystemOccurrenceProvider systemOccurrenceProvider;
        private readonly IOccurrenceListContextMenuItemsProvider contextMenuItemsProvider;
        /// <summary>
        /// Also serves as the list's item builder: GetBuilder casts this instance to
        /// DbItemBuilder&lt;Occurrence&gt;, so reloads of added items and system-component values
        /// go through it.
        /// </summary>
        private readonly OccurrenceMapperBuilder occurrenceMapperBuilder;
        private readonly ArticleLevelService articleLevelService;
        private readonly IProcurementIconProvider procurementIconProvider;
        /// <summary>
        /// Its OccurrenceFilterChanged event replaces ConditionFilter and triggers a full reload.
        /// The handler is detached again in OnUnsubscribeFromEvents.
        /// </summary>
        private readonly IOccurrenceListFilterConditionManager occurrenceListFilterConditionManager;
        private readonly IUserPermission user;

        /// <summary>
        /// Creates a <see cref="OccurrenceListViewModel"/>.
        /// </summary>
        public OccurrenceListViewModel(
            Mediator scope,
            ISystemOccurrenceProvider systemOccurrenceProvider,
            IOccurrenceListContextMenuItemsProvider contextMenuItemsProvider,
            OccurrenceMapperBuilder occurrenceMapperBuilder,
            ArticleLevelService articleLevelService,
            IProject project,
            ParametricItemListConfiguration configuration,
            IProcurementIconProvider procurementIconProvider,
            IOccurrenceListFilterConditionManager occurrenceListFilterConditionManager,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IUserPermission user,
            IColumnBuilder<Occurrence> attributeDataProvider,
            ITitleGenerationRules titleGenerationRules,
            IPerspectiveModule module,
            IListExporter listExporter)
            : base(
                scope,
                configuration,
                project,
                module,
                itemMapperBuilderFactory,
                attributeDataProvider,
                titleGenerationRules,
                new ParametricItemViewModelFactory<Occurrence, OccurrenceListItemViewModel>(),
                listExporter)
        {
            // SetInitialDefaultColumns branches on this value, so it is assigned here in the
            // constructor.
            CurrentPerspective = module.ModuleType;
            this.systemOccurrenceProvider = systemOccurrenceProvider;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.occurrenceMapperBuilder = occurrenceMapperBuilder;
            this.articleLevelService = articleLevelService;
            this.procurementIconProvider = procurementIconProvider;
            this.occurrenceListFilterConditionManager = occurrenceListFilterConditionManager;
            this.user = user;
            var mapper = LegacyItemPropertyMapperFactory.Create<Occurrence>();
            // The default order is ascending by the room function number. The sort key is the
            // StringId of that property, reached through the Room mapper related to Occurrence.
            var sortDescriptionCollection = new SortDescriptionCollection
            {
                new SortDescription(
                    mapper.GetRelatedMapper<Occurrence, Room>(x => x.Room)
                        .GetProperty<string>(y => y.RoomFunctionNumber)
                        .StringId,
                    ListSortDirection.Ascending)
            };
            SortDescription = sortDescriptionCollection;
        }

        /// <summary>
        /// An observable context menu that dynamically provides items based on current selection.
        /// </summary>
        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // The menu is rebuilt from the current selection on every read. This is why each
                // selection handler calls Notify(() => ContextMenuItems) after it changes the
                // list.
                return contextMenuItemsProvider.GetMenuItems(Selection.SelectedItems).ToList();
            }
        }

        /// <summary>
        /// Name of the pane.
        /// </summary>
        public override string PaneName
        {
            get
            {
                return Language.GetLang("LANG_OCCURRENCES");
            }
        }

        public override void OnAdded(IList<Occurrence> addedItems)
        {
            // Added items are first reloaded with the current attribute definitions, which include
            // the equipment status added in GetAttributeDefinitions. Only those matching the
            // selection that last populated the list are then appended. If the list was last
            // populated by any type other than ArticleLevel or Article, nothing is appended.
            GetBuilder().Reload(addedItems, GetAttributeDefinitions(), null);

            if (LastRefreshedBy == typeof(ArticleLevel))
            {
                var articlesWithNewLevel = new List<Occurrence>();
                foreach (var occurrence in addedItems)
                {
                    // Reads the article's level foreign key and unboxes it directly to int. A null
                    // or non-int value throws here instead of being skipped.
                    var levelId = (int)occurrence.Article.GetValue(new ArticleMapper().GetRelation<ArticleLevel>(x => x.Level).ForeignKeyDefinition);
                    // An occurrence is kept when any selected level equals its article's level, or
                    // when IsLevelChildOf returns true for the selected level's id and the
                    // article's level id.
                    if (Scope.For<ArticleLevel>().Selection.Get().Any(
                        level =>
                            level.Equals(occurrence.Article.Level)
                            || articleLevelService.IsLevelChildOf(level.Id, levelId)))
                    {
                        articlesWithNewLevel.Add(occurrence);
                    }
                }

                AddToList(articlesWithNewLevel);
            }
            else if (LastRefreshedBy == typeof(Article))
            {
                var articlesWithNewOccurance = new List<Occurrence>();
                foreach (var occurrence in addedItems)
                {
                    // An occurrence is kept only if its article equals one of the currently
                    // selected articles.
                    if (Scope.For<Article>().Selection.Get().Any(article => occurrence.Article.Equals(article)))
                    {
                        articlesWithNewOccurance.Add(occurrence);
                    }
                }

                AddToList(articlesWithNewOccurance);
            }
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();

            // This call is forced, so the list is filled from the focused type even when
            // LastRefreshedBy already holds that type.
            PopulateListByType(Scope.Focus.GetFocusedEntityType(), true);
        }

        protected override DbItemBuilder<Occurrence> GetBuilder()
        {
            // The cast throws InvalidCastException if the injected mapper builder is not a
            // DbItemBuilder<Occurrence>.
            return (DbItemBuilder<Occurrence>)occurrenceMapperBuilder;
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<Occurrence> columnBuilder)
        {
            // This picks the first property whose StringId contains "status_text". First throws
            // InvalidOperationException if no property matches.
            var statusText =
            LegacyItemPropertyMapperFactory.Create<Occurrence>()
                .GetAllProperties()
                .First(x => x.StringId.Contains("status_text", StringComparison.InvariantCulture));

            // The icon shown in each row comes from the procurement icon provider, using the
            // occurrence's ProcurementStage.
            columnBuilder.AddIconFor<ProcurementStage>(
                "procurement_icon",
                Language.GetLang("LANG_PURCHASE"),
                o => o.ProcurementStage,
                s => procurementIconProvider.GetIcon(s),
                user.TenderRights.HasReadPermission());

            // In each of these flag columns, true maps to an icon name and false maps to an empty
            // string, so rows without documents, images or a comment show no icon.
            columnBuilder.AddIconFor<bool>(
                            "has_docs",
                            b => b ? "DocumentIcon" : string.Empty,
                            false);

            columnBuilder.AddIconFor<bool>(
                "has_images",
                b => b ? "ImageIcon" : string.Empty,
                false);

            columnBuilder.AddIconFor<bool>(
                "has_comment",
                hasnote => hasnote ? "NoteIcon" : string.Empty,
                false);


            // The Articles perspective gets room, quantity and equipment columns. Every other
            // perspective gets only the classification number and status text.
            if (CurrentPerspective == ModuleType.Articles)
            {
                columnBuilder.SetDefaultColumn(x => x.Room.RoomFunctionNumber);
                columnBuilder.SetDefaultColumn(x => x.Room.Number);
                columnBuilder.SetDefaultColumn(x => x.Room.Name);
                columnBuilder.SetDefaultColumn(x => x.Quantity);
                columnBuilder.SetDefaultColumn(x => x.ExistingQuantity);
                columnBuilder.SetDefaultColumn(statusText);
                columnBuilder.SetDefaultColumn(x => x.RoomEquipmentType.EquipmentStatusText);
                columnBuilder.SetDefaultColumn(x => x.EquipmentListType.Name);
            }
            else
            {
                columnBuilder.SetDefaultColumn(x => x.ClassificationNumber);
                columnBuilder.SetDefaultColumn(statusText);
            }
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            // Each handler added by these two calls is removed one by one in
            // OnUnsubscribeFromEvents. A new subscription needs a matching removal there.
            SubscribeToSelectionChanges();
            SubscribeToParentEntityChanges();

            // A refresh event replays the handler for the last selection type. The event's
            // ForceRefresh decides whether an unchanged type still reloads.
            Messenger.GlobalMessenger.SubscribeTo<RefreshOccurrencesEvent>(
                RefreshListBasedOnPreviousSelection);

            occurrenceListFilterConditionManager.OccurrenceFilterChanged += OnOccurrenceFilterChanged;
        }

        /// <summary>
        /// This runs when focus moves without a selection change. It is not forced, so focusing a
        /// pane of the type that already filled the list does nothing.
        /// </summary>
        private void OnFocusChangedWithNoSelectionChange(Type type)
        {
            PopulateListByType(type, false);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            // Removing all handlers per type also detaches the anonymous Product lambda from
            // SubscribeToSelectionChanges, which cannot be removed by reference.
            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
            SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            SelectionEventHandler.RemoveAllHandlersFor<Domain.System>();
            SelectionEventHandler.RemoveAllHandlersFor<IExternalArticle>();
            SelectionEventHandler.RemoveAllHandlersFor<ProjectEntity>();
            SelectionEventHandler.RemoveAllHandlersFor<Product>();

            Scope.Focus.Changed -= OnFocusedChange;
            // This removes the same method that was added in SubscribeToSelectionChanges.
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(
                OnFocusChangedWithNoSelectionChange);

            Scope.For<Article>().Edit.After -= OnArticleSelected;
            occurrenceListFilterConditionManager.OccurrenceFilterChanged -= OnOccurrenceFilterChanged;

            // Unsubscribes by subscriber instance, so no delegate reference is needed here.
            Messenger.GlobalMessenger.UnsubscribeFrom<RefreshOccurrencesEvent>(this);
        }

        protected override List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var attributes = base.GetAttributeDefinitions();
            // The equipment status property is added to the base definitions each time, so every
            // reload that uses these definitions also fetches it.
            var statusAttribute = DbItemMapperManager.GetInstance<Occurrence>().GetProperty<EquipmentStatus>(o => o.RoomEquipmentType.EquipmentStatus);
            attributes.Add(statusAttribute);
            return attributes;
        }

        private static void ReloadOccurrencesToGetIsSystemComponentValue(
            IList<Occurrence> occurrences,
            DbItemBuilder<Occurrence> builder)
        {
            // Reloads only IsTypeSystemClassified and RootInSystemsCount on the given items. This
            // happens before ShowSystemComponentSystemOccurrences filters them on
            // IsSystemComponent.
            var occurrenceMapper = new OccurrenceMapper();

            // Reload the items on the list, adding the IsSystemComponent value
            builder.Reload(
                occurrences,
                new ReadOnlyCollection<AttributeDefinition>(
                    new AttributeDefinition[] { occurrenceMapper.GetProperty(o => o.IsTypeSystemClassified), occurrenceMapper.GetProperty(o => o.RootInSystemsCount) }),
                null);
        }

        private void OnOccurrenceFilterChanged(DbFilter filter)
        {
            // The filter is stored before ReloadAll so that the reload already applies it.
            ConditionFilter = filter;

            // Reload list to reflect changes in filter
            ReloadAll();
        }

        private void OnFocusedChange(FocusChangedEventArgs e)
        {
            // When the product list gains focus, rows whose Product foreign key matches a selected
            // product's id are highlighted without reloading. Focus on any other pane clears the
            // highlight.
            if (e.ViewModelType == typeof(ProductListViewModel))
            {
                var sel = Scope.For<Product>().Selection.Get();
                RelatedSelectionChanged(
                    sel,
                    occurrence =>
                        sel.Any(
                            i =>
                                i.Id ==
                                Utils.ConvertToOrDefault<int>(occurrence.GetValueOfForeignKey<Occurrence, Product>(o => o.Product))));
            }
            else
            {
                ClearRelatedSelectionHighlight();
            }
        }

        private void SubscribeToParentEntityChanges()
        {
            // OnArticleChanged
            Scope.For<Article>().Edit.After += OnArticleSelected;
        }

        private void SubscribeToSelectionChanges()
        {
            SelectionEventHandler.Add<ArticleLevel>(OnArticleLevelSelected);
            SelectionEventHandler.Add<Article>(OnArticleSelected);
            SelectionEventHandler.Add<Occurrence>(OnOccurrenceSelected);
            SelectionEventHandler.Add<ClassificationEntry>(ShowClassificationEntryOccurrences);
            SelectionEventHandler.Add<Domain.System>(OnSystemSelected);
            SelectionEventHandler.Add<IExternalArticle>(OnExternalArticleSelectionChanged);
            SelectionEventHandler.Add<ProjectEntity>(OnProjectSelected);
            SelectionEventHandler.FocusChangedWithNoSelectionChange += OnFocusChangedWithNoSelectionChange;
            // Product selection only highlights related rows. It neither loads the list nor
            // changes LastRefreshedBy, which is why PopulateListByType has no Product case.
            SelectionEventHandler.Add<Product>(t => RelatedSelectionChanged(t, occurrence => (t.Any(i => i.Id == Utils.ConvertToOrDefault<int>(occurrence.GetValueOfForeignKey<Occurrence, Product>(o => o.Product))))));
            Scope.Focus.Changed += OnFocusedChange;
        }

        private void RefreshListBasedOnPreviousSelection(RefreshOccurrencesEvent @event)
        {
            PopulateListByType(LastRefreshedBy, @event.ForceRefresh);
        }

        private void PopulateListByType(Type type, bool forceRefresh)
        {
            // The guard keeps repeated selections of the same type from reloading. For example,
            // clicking several rows in the system tree leaves LastRefreshedBy as Domain.System and
            // skips the reload unless forced.
            if (LastRefreshedBy == type && !forceRefresh)
            {
                // This stops us reloading the list for each row selection in our system structure tree
                // (Switching between different tabs will cause a repopulation)
                return;
            }

            // ProjectEntity, Product and any other type fall to the empty default, so replaying
            // them leaves the list unchanged. The IExternalArticle case passes null, which clears
            // the list and builds the title from null.
            new SimpleTypeSwitch()
                .Case<Article>(() => OnArticleSelected(Scope.For<Article>().Selection.Get()))
                .Case<ArticleLevel>(() => OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get()))
                .Case<ClassificationEntry>(() => ShowClassificationEntryOccurrences(Scope.For<ClassificationEntry>().Selection.Get()))
                .Case<Domain.System>(() => ShowSystemOccurrences(Scope.For<Domain.System>().Selection.Get()))
                .Case<Occurrence>(() => ShowSystemComponentSystemOccurrences(Scope.For<Occurrence>().Selection.Get()))
                .Case<IExternalArticle>(() => OnExternalArticleSelectionChanged(null))
                .CaseDefault(() => { })
                .Switch(type, "PopulateListByType");
        }

        private void OnExternalArticleSelectionChanged(IEnumerable<IExternalArticle> externalArticles)
        {
            // External article selections always empty the list. No occurrences are loaded for
            // them.
            ClearList();
            
            TitleController.UpdateSelectionTitleBasedOn(externalArticles);

            LastRefreshedBy = typeof(IExternalArticle);
            Notify(() => ContextMenuItems);
        }

        private void OnSystemSelected(IList<Domain.System> systems)
        {
            // This is set before the call because ShowSystemOccurrences assigns it only for a
            // non-empty selection, so an empty system selection is still recorded.
            LastRefreshedBy = typeof(Domain.System);
            
            ShowSystemOccurrences(systems);

            Notify(() => ContextMenuItems);
        }

        private void OnArticleLevelSelected(IList<ArticleLevel> selectedArticleLevels)
        {
            TitleController.UpdateSelectionTitleBasedOn(selectedArticleLevels);

            LastRefreshedBy = typeof(ArticleLevel);
            ShowArticleLevelOccurrences(selectedArticleLevels);

            Notify(() => ContextMenuItems);
        }

        private void OnArticleSelected(IList<Article> selectedArticles)
        {
            LastRefreshedBy = typeof(Article);

            ShowArticleOccurrences(selectedArticles);

            Notify(() => ContextMenuItems);
        }

        private void OnOccurrenceSelected(IList<Occurrence> selectedOccurrences)
        {
            // Show list filtered by selected system components only, if any system components
            if (selectedOccurrences.Any(occurrence => occurrence.IsSystemComponent))
            {
                LastRefreshedBy = typeof(Occurrence);
                ShowSystemComponentSystemOccurrences(selectedOccurrences);
            }
            
            Notify(() => ContextMenuItems);
        }

        private void OnProjectSelected(IList<ProjectEntity> projects)
        {
            // Selecting a project empties the list and clears the search title instead of loading
            // anything.
            LastRefreshedBy = typeof(ProjectEntity);
            ClearList();
            TitleController.ClearSearchTitle();
            Notify(() => ContextMenuItems);
        }

        private void ShowSystemComponentSystemOccurrences(IList<Occurrence> occurrences)
        {
            TitleController.UpdateSelectionTitleBasedOn(occurrences);

            // The reload must come first so that the IsSystemComponent check below is made on the
            // reloaded items.
            ReloadOccurrencesToGetIsSystemComponentValue(occurrences, GetBuilder());
            var systemComponents = occurrences.Where(o => o.IsSystemComponent).ToList();

            // Ordinary occurrences alone give an empty component list, so the context filter and
            // the list are both cleared.
            if (!systemComponents.Any())
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            Load(systemOccurrenceProvider.OccurrencesInSystemComponentSystemsFilter(systemComponents));
        }

        private void ShowArticleOccurrences(IEnumerable<Article> articles)
        {
            // The sequence is materialised once, so the title, the checks and the filter all use
            // the same list.
            var articleList = articles.AsList();

            TitleController.UpdateSelectionTitleBasedOn(articleList);

            // A single unsaved article clears the list. For example, a selection of one saved and
            // one new article shows nothing.
            if (!articleList.Any() || articleList.Any(a => a.IsNew))
            {
                ClearContextFilter();
                ClearList();
            }
            else
            {
                Load(OccurrenceFilters.GetForArticles(articleList));
            }
        }

        private void ShowArticleLevelOccurrences(IEnumerable<ArticleLevel> levels)
        {
            // IsNullOrEmpty covers a null selection. Any unsaved level clears the list, just as
            // for articles. The title is updated by the caller, OnArticleLevelSelected.
            if (levels.IsNullOrEmpty() || levels.Any(l => l.IsNew))
            {
                ClearContextFilter();
                ClearList();
            }
            else
            {
                Load(OccurrenceFilters.GetForArticleLevel(levels));
            }
        }

        private void ShowSystemOccurrences(IEnumerable<Domain.System> systems)
        {
            TitleController.UpdateSelectionTitleBasedOn(systems);
            // The title is updated before this check, so it reflects even a null or empty
            // selection.
            if (systems == null || !systems.Any())
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            // This is set here as well because PopulateListByType calls this method directly
            // without going through OnSystemSelected.
            LastRefreshedBy = typeof(Domain.System);
            Load(systemOccurrenceProvider.SystemOccurrencesFilter(systems));
        }

        private void ShowClassificationEntryOccurrences(IList<ClassificationEntry> entries)
        {
            TitleController.UpdateSelectionTitleBasedOn(entries);

            if (entries == null || !entries.Any())
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            // LastRefreshedBy is recorded only for a non-empty selection. An empty one leaves the
            // previous type in place, so a later refresh replays that type.
            LastRefreshedBy = typeof(ClassificationEntry);
            Load(ClassificationEntryFilters.GetOccurrenceFilter(entries));
        }
    }
}
