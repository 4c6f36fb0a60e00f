/*
 * Lists component occurrences for whatever article level, classification entry or article is
 * currently selected, and lets each component row be expanded to show the members of the systems
 * it belongs to. A selection event builds a database filter, which is passed to `Load`.
 * `ReloadAll` fetches the top-level components through the data provider and rebuilds the view
 * models, re-expanding rows that were expanded before. `Items` is a flat collection: expanding a
 * row inserts its member rows directly after it, and collapsing removes them recursively. Because
 * of this, rows must enter and leave through `Items`, since its `CollectionChanged` handler is
 * what attaches and detaches each row's expand handler. The column, condition and search filters
 * are AND-combined and limit both the top-level load and the member loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.Events;
using Desktop.Common.FilterConditions;
using Desktop.Common.Lists;
using Desktop.Common.Lists.Decorators;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.PaneTitles;
using Desktop.Systems.Commands;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Frontend.WPF;
using Frontend.WPF.Multithreading;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Systems.Lists
{
    public class ComponentsListViewModel : ListViewModel<Occurrence, ComponentViewModel>
    {
        private readonly OccurrenceMapper mapper;
        private readonly OccurrencePropertyMapper propertyMapper;
        private readonly IComponentListDbFilters componentListFilters;
        private readonly IResourceLocator resourceLocator;
        private readonly IComponentListFilterConditionManager componentListFilterConditionManager;
        private readonly IAsyncHelper asyncHelper;
        private readonly ICommandFactory commandFactory;
        private readonly ComponentViewModelFactory viewModelFactory;
        /// <summary>
        /// Read once from the configuration in the constructor; `CurrentSortColumn` matches column
        /// ids against it.
        /// </summary>
        private readonly string defaultSortString;
        private readonly ComponentsListDataProvider dataProvider;
        private readonly IPerspectiveModule module;
        /// <summary>
        /// Created lazily on first access of `SortingProvider` and reused afterwards.
        /// </summary>
        private ICustomSorterProvider customSortProvider;
        /// <summary>
        /// Last grid selection, used by the numpad expand and collapse keys; it stays null until
        /// the first selection change, and those keys then do nothing.
        /// </summary>
        private List<ComponentViewModel> currentSelection;

        public ComponentsListViewModel(Mediator scope, ParametricItemListConfiguration configuration, IProject project, IPerspectiveModule module, IDbItemBuilderFactory itemMapperBuilderFactory, OccurrenceMapper mapper, OccurrencePropertyMapper propertyMapper, IColumnBuilder<Occurrence> columnBuilder, IComponentListDbFilters componentListFilters, IResourceLocator resourceLocator, IComponentListFilterConditionManager componentListFilterConditionManager, IAsyncHelper asyncHelper, ICommandFactory commandFactory, ComponentViewModelFactory viewModelFactory, ComponentsListDataProvider dataProvider, ITitleGenerationRules titleGenerationRules, ComponentListItemAddedDecorator itemAddedDecorator, Frontend.Controls.WPF.Lists.IListExporter listExporter)
            : base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, viewModelFactory, listExporter)
        {
            this.mapper = mapper;
            this.module = module;
            this.propertyMapper = propertyMapper;
            this.componentListFilters = componentListFilters;
            this.resourceLocator = resourceLocator;
            this.componentListFilterConditionManager = componentListFilterConditionManager;
            this.asyncHelper = asyncHelper;
            this.commandFactory = commandFactory;
            this.viewModelFactory = viewModelFactory;
            defaultSortString = configuration.SortByColumnId;

            ItemAddedDecorator = itemAddedDecorator;

            this.dataProvider = dataProvider;
        }

        public sealed override string PaneName => Language.GetLang("LANG_SYSTEM_BROWSER");

        public override IList<ContextMenuItemViewModel> ContextMenuItems => GetMenuItems();

        public override bool ClientSideSorting => true;

        /// <summary>
        /// Returns the column whose id technically equals the configured sort id, or null when no
        /// column matches it.
        /// </summary>
        public override IGridListViewColumnDefinition CurrentSortColumn => ColumnDefinitions.ColumnCollection.FirstOrDefault(col => col.StringId.TechnicalEquals(defaultSortString));

        public override ICustomSorterProvider SortingProvider => customSortProvider ?? (customSortProvider = new ComponentSorterProvider());

        /// <summary>
        /// Looks up the parents of the deleted rows before the base class removes the rows, then
        /// refreshes those parents as edited so their aggregate values can update.
        /// </summary>
        protected override void OnDeleted(IList<Occurrence> deletedItems)
        {
            // `ToList` captures the matching view models before `base.OnDeleted` runs, so their
            // `Parent` values can still be read afterwards; rows without a parent are dropped.
            var deletedSystemEntries =
                Items.Where(x => deletedItems.Contains(x.Item))
                    .ToList()
                    .Select(c => c.Parent)
                    .IgnoreNulls();

            base.OnDeleted(deletedItems);

            OnEdited(deletedSystemEntries.Select(i => i.Item));
        }

        /// <summary>
        /// Deletes descendants before their parents by recursing on the distinct children first. A
        /// three-level tree is therefore removed bottom-up, and `Distinct` keeps a child shared by
        /// two parents from being deleted twice.
        /// </summary>
        protected override void OnDeleteVM(IEnumerable<ComponentViewModel> toDelete)
        {
            var children = toDelete.SelectMany(x => x.Children).Distinct();
            if (children.Any())
            {
                OnDeleteVM(children);
            }

            base.OnDeleteVM(toDelete);
        }

        protected override string GetColumnSaverKey()
        {
            return "ComponentsListWindow";
        }

        /// <summary>
        /// Selections of all three types route to the same generic `OnSelectionChanged`. A focus
        /// change without a new selection only repopulates when another type last refreshed the
        /// list.
        /// </summary>
        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            SelectionEventHandler.Add<ArticleLevel>(OnSelectionChanged);
            SelectionEventHandler.Add<ClassificationEntry>(OnSelectionChanged);
            SelectionEventHandler.Add<Article>(OnSelectionChanged);

            // Article edits are mapped to the rows whose occurrence references the edited article;
            // see `OnArticleEdited`.
            Scope.For<Article>().Edit.After += OnArticleEdited;
            SelectionEventHandler.FocusChangedWithNoSelectionChange += type => PopulateListByType(type, false);

            componentListFilterConditionManager.OccurrenceFilterChanged += OnOccurrenceFilterChanged;
            // This handler attaches and detaches each row's `IsExpandedChanged` handler as rows
            // are added to or removed from `Items`.
            Items.CollectionChanged += ItemsCollectionChanged;
            Messenger.GlobalMessenger.SubscribeTo<SystemStructureChangeEvent>(SystemStructureChanged);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(type => PopulateListByType(type, false));

            componentListFilterConditionManager.OccurrenceFilterChanged -= OnOccurrenceFilterChanged;
            // Detaches this instance's scope handlers, including the `Article` `Edit.After`
            // handler added during subscription.
            Scope.RemoveAllHandlersFor(this);
            Items.CollectionChanged -= ItemsCollectionChanged;
            Messenger.GlobalMessenger.UnsubscribeFrom<SystemStructureChangeEvent>(this);
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<Occurrence> columnBuilder)
        {
            var expandIconTemplate = resourceLocator.TryFindTemplate<DataTemplate>("ExpandIconTemplate");
            // The first column carries the expand icon template and has an empty header.
            columnBuilder.SetDefaultColumn(new GridListColumnDefinition("icon", string.Empty)
            {
                CustomTemplate = expandIconTemplate,
                DefaultWidth = 100,
                CurrentWidth = 100,
                DefaultPosition = 1,
                CurrentPosition = 1,
                IncludeOption = ListViewColumnIncludeOption.ExplicitExclude,
            });

            columnBuilder.SetDefaultColumn(o => o.ClassificationNumber, 250);
            columnBuilder.SetDefaultColumn(propertyMapper.NameOrItemNameAttribute, 300);

            // The system label column is defined with the `AlwaysExclude` option, unlike the other
            // defaults.
            columnBuilder.SetDefaultColumn(new GridListColumnDefinition("SystemLabel", Language.GetLang("LANG_SYSTEM"))
            {
                DefaultWidth = 250,
                CurrentWidth = 250,
                DefaultPosition = 4,
                CurrentPosition = 4,
                DataFormat = ListViewColumnDataFormat.String,
                IncludeOption = ListViewColumnIncludeOption.AlwaysExclude
            });

            columnBuilder.SetDefaultColumn(ocurrence => ocurrence.Quantity);
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            // Until a selection arrives, the navigation filter matches nothing, so the initial
            // list stays empty.
            NavigationFilter = DbFilter.NoMatch;

            Clear();

            // The context menu depends on the current selection, so bindings are told to re-read
            // it.
            Notify(() => ContextMenuItems);
        }

        protected ComponentViewModel CreateViewModelFor(Occurrence item)
        {
            // The factory gets no members, memberships or systems, so the result is a single
            // unexpanded row; `Single` throws if the factory returns anything other than exactly
            // one view model.
            return viewModelFactory.CreateViewModels(new[] { item }, Enumerable.Empty<Occurrence>(), Enumerable.Empty<SystemOccurrenceMap>(), Enumerable.Empty<Domain.System>()).Single();
        }

        protected override void SelectionChanged(IList items)
        {
            base.SelectionChanged(items);
            currentSelection = items.Cast<ComponentViewModel>();
        }

        /// <summary>
        /// Extends the base attribute set with the component count, the number of systems the
        /// occurrence is a member of, and the responsibility attributes. The same list is used for
        /// top-level rows and for expanded member rows.
        /// </summary>
        protected override List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var attributesToLoad = new List<DbAttributeDefinition>();
            attributesToLoad.AddRange(base.GetAttributeDefinitions());

            attributesToLoad.Add(mapper.GetComponentCountAttributeDefinition());
            attributesToLoad.Add(propertyMapper.MemberInNumberOfSystemsProperty);
            attributesToLoad.AddRange(propertyMapper.GetProperty(o => o.Responsibility).ToDbAttributes());

            return attributesToLoad;
        }

        protected override void ReloadAll()
        {
            var attributeDefinitionsToLoadOnOccurrences = GetAttributeDefinitions();

            var systemComponents = Enumerable.Empty<Occurrence>();
            var systems = Enumerable.Empty<Domain.System>();
            var memberships = Enumerable.Empty<SystemOccurrenceMap>();
            var membersInSystems = Enumerable.Empty<Occurrence>();

            // Ids of every currently expanded row, at any depth, are collected before `Items` is
            // cleared so that expansion can be restored after the reload.
            var idsForPreviouslyExpandedItems = Items.MapDepthFirst(vm => vm.Children).Where(vm => vm.IsExpanded).Select(vm => vm.UniqueRowId).ToList();

            Items.Clear();

            // The first delegate loads the components and the second builds the rows; the two
            // share `systemComponents` through the closure.
            asyncHelper.Async(
                View,
                () =>
                {
                    systemComponents = dataProvider.GetSystemComponents(NavigationFilter, GetCombinedLimitFilter(),
                        attributeDefinitionsToLoadOnOccurrences).AsList();
                },
                () =>
                {
                    // Members, memberships and systems are passed empty, so only top-level rows
                    // are built; members are fetched later, when a row is expanded.
                    var componentViewModels = viewModelFactory.CreateViewModels(systemComponents, membersInSystems, memberships, systems);
                    SetItemsTo(componentViewModels, idsForPreviouslyExpandedItems);
                });
        }

        /// <summary>
        /// Replaces the list contents and re-expands rows whose `UniqueRowId` appears in
        /// `idsToExpand`.
        /// </summary>
        protected void SetItemsTo(IEnumerable<ComponentViewModel> items, IEnumerable<string> idsToExpand)
        {
            var viewModels = items.AsList();
            // Candidates are picked from the new tree before it is added. Setting `IsExpanded`
            // must happen after `AddRange`, because only rows added to `Items` have the expand
            // handler that inserts member rows.
            var itemsToExpand = viewModels.MapDepthFirst(i => i.Children).Where(i => idsToExpand.Contains(i.UniqueRowId)).ToList();

            Items.Clear();
            Items.AddRange(viewModels);
            Notify(() => Items);

            foreach (var vm in itemsToExpand)
            {
                // For example, if the ids match row A (expandable) and row B (not expandable),
                // only A is expanded.
                if (!vm.CanExpand)
                {
                    continue;
                }

                vm.IsExpanded = true;
            }
        }

        protected override void HandleKeyCommand(KeyCommand command)
        {
            // The base class handles the key first; this switch adds list-specific actions on top.
            base.HandleKeyCommand(command);

            DesktopCommand commandToExecute = null;

            switch (command)
            {
                case Frontend.Controls.WPF.Lists.KeyCommand.Delete:
                    commandToExecute = commandFactory.Create<DeleteOccurrenceCommand>();
                    break;
                case Frontend.Controls.WPF.Lists.KeyCommand.CopyCopy:
                    commandToExecute = commandFactory.Create<CopyOccurrenceCommand>();
                    break;
                case Frontend.Controls.WPF.Lists.KeyCommand.Reload:
                    ReloadAll();
                    break;
                case Frontend.Controls.WPF.Lists.KeyCommand.Insert:
                    commandToExecute = commandFactory.Create<CreateComponentCommand>();
                    break;
                case Frontend.Controls.WPF.Lists.KeyCommand.NumpadSubtract:
                    currentSelection?.ForEach(c => c.IsExpanded = false);
                    break;
                case Frontend.Controls.WPF.Lists.KeyCommand.NumpadAdd:
                    currentSelection?.ForEach(c => c.IsExpanded = true);
                    break;
            }

            // `Reload` and the numpad keys act directly and leave `commandToExecute` null. The
            // other commands run only if `CanExecute` allows it.
            if ((commandToExecute != null) && commandToExecute.CanExecute(null))
            {
                commandToExecute.Execute(null);
            }
        }

        /// <summary>
        /// Null filters are skipped, and the remaining ones are chained with `And` starting from
        /// `DbFilter.Empty`. For example, with a column and a search filter but no condition
        /// filter, the result is `Empty.And(column).And(search)`; with none of the three set, it is
        /// `Empty`.
        /// </summary>
        private DbFilter GetCombinedLimitFilter()
        {
            var filters = new[] { ColumnFilter, ConditionFilter, SearchFilter }.IgnoreNulls();
            var joinedFilter = DbFilter.Empty;
            filters.ForEach(filter => joinedFilter = joinedFilter.And(filter));
            return joinedFilter;
        }

        /// <summary>
        /// Rebuilt on every access of `ContextMenuItems`, from the current `Occurrence` selection
        /// in the scope.
        /// </summary>
        private IList<ContextMenuItemViewModel> GetMenuItems()
        {
            return new ContextMenuItemsProvider(Scope.For<Occurrence>().Selection.Get(), module)
                .Add(commandFactory.Create<DeleteOccurrenceCommand>())
                .Add(commandFactory.Create<CreateComponentCommand>())
                .Add(commandFactory.Create<CopyOccurrenceCommand>())
                .GetMenuItems();
        }

        /// <summary>
        /// Any system structure change triggers a full reload; the expanded rows are restored
        /// through `ReloadAll`.
        /// </summary>
        private void SystemStructureChanged(SystemStructureChangeEvent change)
        {
            ReloadAll();
        }

        /// <summary>
        /// When a row is expanded, this inserts rows for the members of every system the component
        /// belongs to; when it is collapsed, it removes them.
        /// </summary>
        private void OnSystemComponentExpandedChanged(ComponentViewModel systemComponent, bool isExpanded)
        {
            if (isExpanded)
            {
                var affectedSystems = dataProvider.GetSystems(new[] { systemComponent.Item }).AsList();
                if (affectedSystems.IsNullOrEmpty())
                {
                    // The component belongs to no system, so nothing is inserted.
                    return;
                }

                // Memberships and members use the same limit filter as the top-level list, so
                // expanded rows respect the active column, condition and search filters.
                var combinedLimitFilter = GetCombinedLimitFilter();
                var memberships = dataProvider.GetMemberships(affectedSystems, combinedLimitFilter).AsList();
                var members = dataProvider.GetSystemMembers(memberships, GetAttributeDefinitions(), combinedLimitFilter, SortDescription).AsList();

                var vms = viewModelFactory.CreateViewModels(systemComponent, members, memberships, affectedSystems);
                // Member rows go directly after their parent in the flat list. If the parent is at
                // index 3 and there are two members, they land at indices 4 and 5.
                var insertIndex = Items.IndexOf(systemComponent);
                Items.InsertRange(insertIndex + 1, vms);
            }
            else
            {
                Collapse(systemComponent);
            }
        }

        /// <summary>
        /// Works depth-first: each child's own descendants are removed before the child itself is
        /// collapsed and removed. Removing a row from `Items` also detaches its expand handler
        /// through `ItemsCollectionChanged`.
        /// </summary>
        private void Collapse(ComponentViewModel vm)
        {
            if (vm.Children.IsNullOrEmpty())
            {
                return;
            }

            foreach (var child in vm.Children)
            {
                Collapse(child);
                child.Collapse();
                Items.Remove(child);
            }
        }

        private void PopulateListByType(Type type, bool forceRefresh)
        {
            // Skips the refresh when this type produced the current content, unless a refresh is
            // forced.
            if (LastRefreshedBy == type && !forceRefresh)
            {
                return;
            }

            // Re-reads the scope's current selection for the given type; any other type clears the
            // list.
            new SimpleTypeSwitch()
                .Case<Article>(() => OnSelectionChanged(Scope.For<Article>().Selection.Get()))
                .Case<ArticleLevel>(() => OnSelectionChanged(Scope.For<ArticleLevel>().Selection.Get()))
                .Case<ClassificationEntry>(() => OnSelectionChanged(Scope.For<ClassificationEntry>().Selection.Get()))
                .CaseDefault(Clear)
                .Switch(type, "PopulateListByType");
        }

        private void OnSelectionChanged<T>(IList<T> newSelection) where T : DbParametricItem, new()
        {
            // Recorded before the validity check, so a cleared list still counts as refreshed by
            // this type.
            LastRefreshedBy = typeof(T);

            // If the selection is empty, contains a null, or contains an unsaved (new) item, the
            // list is cleared rather than queried.
            var selectionIsNullEmptyOrNew = newSelection.IsNullOrEmpty() || newSelection.Any(i => i == null) || newSelection.Any(i => i.IsNew);

            if (selectionIsNullEmptyOrNew)
            {
                Clear();
                return;
            }

            TitleController.UpdateSelectionTitleBasedOn(newSelection);

            var filter = GetSystemComponentFilterForSelection(newSelection);
            Load(filter);

            Notify(() => ContextMenuItems);
        }

        /// <summary>
        /// Clears both the pane's selection title and the rows.
        /// </summary>
        private void Clear()
        {
            TitleController.ClearSelectionTitle();
            ClearList();
        }

        /// <summary>
        /// Builds the database filter for the selected entities. Level and classification
        /// selections map directly; an article selection needs a level or classification context.
        /// Any other type yields `NoMatch`.
        /// </summary>
        private DbFilter GetSystemComponentFilterForSelection<T>(IList<T> entities) where T : DbParametricItem, new()
        {
            if (entities.IsNullOrEmpty() || entities.Any(a => a == null))
            {
                return DbFilter.NoMatch;
            }

            var ret = DbFilter.NoMatch;
            if (typeof(T) == typeof(ArticleLevel))
            {
                ret = componentListFilters.GetFilterFor(entities.Cast<ArticleLevel>());
            }
            else if (typeof(T) == typeof(ClassificationEntry))
            {
                ret = componentListFilters.GetFilterFor(entities.Cast<ClassificationEntry>());
            }
            else if (typeof(T) == typeof(Article))
            {
                // The articles come from the scope selection rather than from `entities`. They are
                // combined with the first non-null selected level or, failing that, the first
                // non-null classification entry.
                var articles = Scope.For<Article>().Selection.Get().Where(a => a != null);
                if (Scope.For<ArticleLevel>().Selection.Any())
                {
                    ret = componentListFilters.GetFilterFor(Scope.For<ArticleLevel>().Selection.GetNonNulls().FirstOrDefault(), articles);
                }
                else if (Scope.For<ClassificationEntry>().Selection.Any())
                {
                    ret = componentListFilters.GetFilterFor(Scope.For<ClassificationEntry>().Selection.GetNonNulls().FirstOrDefault(), articles);
                }
                else
                {
                    // Articles alone, with neither a level nor a classification selected, produce
                    // no components.
                    return DbFilter.NoMatch;
                }
            }

            return ret;
        }

        private void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each row that enters `Items`, whether top-level or an inserted member, gets the
            // expand handler, so it can itself be expanded.
            if (e.NewItems != null)
            {
                foreach (ComponentViewModel vm in e.NewItems)
                {
                    vm.IsExpandedChanged += OnSystemComponentExpandedChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (ComponentViewModel vm in e.OldItems)
                {
                    vm.IsExpandedChanged -= OnSystemComponentExpandedChanged;
                }
            }
        }

        /// <summary>
        /// The new condition filter replaces the old one and the whole list is reloaded with it.
        /// </summary>
        private void OnOccurrenceFilterChanged(DbFilter filter)
        {
            ConditionFilter = filter;
            ReloadAll();
        }

        private void OnArticleEdited(IList<Article> selectedArticles)
        {
            // Rows whose occurrence's `ArticleId` is among the edited articles are passed to
            // `OnEdited`; rows for other articles are left untouched.
            var articleIds = selectedArticles.Select(a => a.Id);
            var systemComponentsToUpdate = Items.Where(vm => articleIds.Contains(vm.Item.ArticleId)).Select(vm => vm.Item);
            OnEdited(systemComponentsToUpdate);
        }
    }
}
