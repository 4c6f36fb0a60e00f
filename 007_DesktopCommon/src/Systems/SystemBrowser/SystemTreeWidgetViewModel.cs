/*
 * Shows occurrences and systems as a tree that loads its root items in the background and builds
 * child levels on demand through decorators. Each Load method fills the two counters and fetches
 * items through the manager in the first delegate given to asyncHelper, then hands them to
 * LoadItems in the second, which rebuilds SourceCollection and resets loadedItems. Add, delete and
 * edit events from the mediator scope, and structure-change messages from the global messenger,
 * update existing nodes in place: they raise or lower a parent's ChildCount, re-decorate it and
 * refresh it. SystemsAdded reports the systems among loaded items to listeners.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Domain;
using Domain.Services.Filter;
using Domain.Systems;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.Notification.Event;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Events;

namespace Desktop.Common.Systems.SystemBrowser
{
    public class SystemTreeWidgetViewModel : TreeViewWidgetViewModel
    {
        /// <summary>
        /// Supplies counts, items, children and filters, and wraps domain objects into
        /// OccurrenceOrSystem through Create, so the event handlers can ask GetItemsForObject for
        /// the nodes showing them.
        /// </summary>
        private readonly IOccurrenceOrSystemManager manager;
        /// <summary>
        /// Bound to CreateTreeViewItem, so root nodes get the same decorators as lazily built
        /// children.
        /// </summary>
        private readonly Func<OccurrenceOrSystem, SystemBrowserTreeItemViewModel> treeItemFactory;
        private readonly Mediator scope;
        private readonly IDbItemMapperBuilderFactory builderFactory;
        private readonly IItemPropertyMapper<Occurrence> occurrencePropertyMapper;
        private readonly IAsyncHelper asyncHelper;

        /// <summary>
        /// Raised with the non-null System of each root item on load, and, when children are
        /// fetched, with the systems of all loadedItems so far rather than just the new children.
        /// </summary>
        public event Action<IEnumerable<Domain.System>> SystemsAdded;

        /// <summary>
        /// Count reported by the manager's count query, independent of limit; if the count query
        /// gives 500 and the limited query returns 100, this is 500 and
        /// LoadedNumberOfOccurrencesOrSystems is 100.
        /// </summary>
        public int TotalNumberOfOccurrencesOrSystems { get; set; }
        public int LoadedNumberOfOccurrencesOrSystems { get; set; }

        // used for updates
        private List<OccurrenceOrSystem> loadedItems = new List<OccurrenceOrSystem>();


        /// <summary>
        /// Subscribes to the After stage of add, delete and edit for both Occurrence and System,
        /// plus structure-change messages, so the tree follows changes made elsewhere.
        /// </summary>
        public SystemTreeWidgetViewModel(IOccurrenceOrSystemManager manager, Mediator scope, IDbItemMapperBuilderFactory builderFactory, IItemPropertyMapper<Occurrence> occurrencePropertyMapper, IAsyncHelper asyncHelper)
            : base(new TreeViewWidgetView(), new List<ITreeItemViewModel>())
        {
            this.scope = scope;
            this.builderFactory = builderFactory;
            this.occurrencePropertyMapper = occurrencePropertyMapper;
            this.manager = manager;
            this.treeItemFactory = CreateTreeViewItem;
            this.asyncHelper = asyncHelper;

            // A double-click re-fires the highlight for whatever occurrences are currently
            // selected in the scope.
            View.DoubleClick += OnDoubleClick;

            scope.For<Occurrence>().Add.After += OccurrenceAdded;
            scope.For<Occurrence>().Delete.After += OccurrenceDeleted;
            scope.For<Occurrence>().Edit.After += OccurrenceChanged;

            scope.For<Domain.System>().Add.After += SystemAdded;
            scope.For<Domain.System>().Delete.After += SystemDeleted;
            scope.For<Domain.System>().Edit.After += SystemChanged;

            Messenger.GlobalMessenger.SubscribeTo<SystemStructureChangeEvent>(SystemStructureChanged);
        }

        /// <summary>
        /// Runs synchronously: zeroes both counters and clears the tree with no manager call.
        /// </summary>
        public void LoadNothing()
        {
            TotalNumberOfOccurrencesOrSystems = 0;
            LoadedNumberOfOccurrencesOrSystems = 0;
            LoadItems(Enumerable.Empty<OccurrenceOrSystem>());
        }

        /// <summary>
        /// Only the first article level is used; an empty sequence returns at once and leaves the
        /// tree and counters as they were.
        /// </summary>
        public void LoadFromArticleLevels(IEnumerable<ArticleLevel> articleLevels, int limit = 0)
        {
            var articleLevel = articleLevels.FirstOrDefault();
            if (articleLevel == null)
            {
                return;
            }

            // Captured by both delegates; the second reads what the first assigned, so it must run
            // after the first finishes.
            IEnumerable<OccurrenceOrSystem> occurrences = null;

            asyncHelper.Async(View,
                () =>
                {
                    TotalNumberOfOccurrencesOrSystems = manager.GetOccurrencesCountForArticleLevel(articleLevel);
                    occurrences = manager.GetOccurrencesForArticleLevel(articleLevel, limit);
                    LoadedNumberOfOccurrencesOrSystems = occurrences.Count();
                },
                () => LoadItems(occurrences));
        }

        public void LoadFromArticles(IEnumerable<Article> articles, int limit = 0)
        {
            // Starts as an empty list, so the continuation always receives a non-null sequence.
            IEnumerable<OccurrenceOrSystem> occurrences = new List<OccurrenceOrSystem>();

            asyncHelper.Async(View,
                () =>
                {
                    // Selections are read from the mediator inside the background delegate;
                    // SingleOrDefault throws if more than one entry is selected. A selected
                    // classification entry takes precedence over a selected article level, and
                    // with neither the result is empty.
                    var classificationEntry = scope.For<ClassificationEntry>().Selection.Get().SingleOrDefault();
                    var articleList = articles.AsList();
                    var articleLevel = scope.For<ArticleLevel>().Selection.Get().SingleOrDefault();

                    if (classificationEntry != null)
                    {
                        occurrences = manager.GetOccurrencesForArticleAndClassificationEntry(articleList, classificationEntry, limit);
                        TotalNumberOfOccurrencesOrSystems = manager.GetOccurrencesForArticleAndClassificationEntryCount(articleList, classificationEntry);
                    }
                    else if (articleLevel != null)
                    {
                        occurrences = manager.GetOccurrencesForArticleAndArticleLevel(articleList, articleLevel, limit);
                        TotalNumberOfOccurrencesOrSystems = manager.GetOccurrencesForArticleAndArticleLevelCount(articleList, articleLevel);
                    }
                    else
                    {
                        occurrences = Enumerable.Empty<OccurrenceOrSystem>();
                    }

                    LoadedNumberOfOccurrencesOrSystems = occurrences.Count();
                },
                () => LoadItems(occurrences));
        }


        /// <summary>
        /// Only the first classification entry is used; an empty sequence returns without touching
        /// the tree.
        /// </summary>
        public void LoadFromClassifications(IEnumerable<ClassificationEntry> classificationEntries, int limit = 0)
        {
            var classificationEntry = classificationEntries.FirstOrDefault();
            if (classificationEntry == null)
            {
                return;
            }

            IEnumerable<OccurrenceOrSystem> occurrences = null;
            asyncHelper.Async(View,
                () =>
                {
                    // The total comes from the combined system-and-occurrence count for the entry,
                    // while the page comes from the limited occurrence query.
                    TotalNumberOfOccurrencesOrSystems = manager.GetSystemAndOccurrenceCount(classificationEntry);
                    occurrences = manager.GetOccurrencesForClassificationEntry(classificationEntry, limit);
                    LoadedNumberOfOccurrencesOrSystems = occurrences.Count();
                },
                () => LoadItems(occurrences));
        }

        /// <summary>
        /// Loads a page of every occurrence in the project; limit and offset are passed to the
        /// manager unchanged.
        /// </summary>
        public void LoadAfterSearching(int limit = 0, int offset = 0)
        {
            IEnumerable<OccurrenceOrSystem> occurrences = null;
            asyncHelper.Async(View, () =>
            {
                TotalNumberOfOccurrencesOrSystems = manager.GetOccurrenceCountInProject();
                occurrences = manager.GetOccurrencesInProject(limit, offset);
                LoadedNumberOfOccurrencesOrSystems = occurrences.Count();
            },
           () => LoadItems(occurrences));
        }

        public void AddTreeItemForComponent(OccurrenceOrSystem componentItem)
        {
        }

        /// <summary>
        /// Filters are only stored in the manager; nothing reloads here, so the tree changes on the
        /// next Load call.
        /// </summary>
        public void SetConditionFilter(DbFilter filter)
        {
            manager.SetConditionFilter(filter);
        }

        public void ClearConditionFilter()
        {
            manager.ClearConditionFilter();
        }

        /// <summary>
        /// The filter is set only when the search applies to Occurrence and yields a non-null
        /// filter; otherwise any earlier search filter stays in place.
        /// </summary>
        public void SetSearchFilter(ISearch search)
        {
            var occurrenceType = typeof(Occurrence);
            if (search.IsApplicableTo(occurrenceType))
            {
                var filter = search.GetFilterFor(occurrenceType);
                if (filter == null) return;
                manager.SetSearchFilter(filter, occurrenceType);
            }
        }

        public void ClearSearchFilter()
        {
            manager.ClearSearchFilter();
        }

        [Conditional("DEBUG")]
        private static void ThrowIfDebugAndSearchDoesntProvideFilter(ISearch search, Type occurrenceType)
        {
            throw new InvalidOperationException(
                "Unable to get db filter for " + occurrenceType.Name + " from " + search.GetType().Name +
                " despite the latters claim that it supports the former.");
        }

        /// <summary>
        /// Called by the hierarchy decorator when a node's children are built; a null parent yields
        /// an empty list.
        /// </summary>
        private IEnumerable<OccurrenceOrSystem> GetChildItems(OccurrenceOrSystem parentItem)
        {
            if (parentItem == null)
            {
                return new List<OccurrenceOrSystem>();
            }

            var children = manager.GetChildren(parentItem).ToArray();
            // Children join loadedItems without duplicates, so expanding the same node twice does
            // not grow the list.
            loadedItems.AddRangeUnique(children);

            if (SystemsAdded != null)
            {
                SystemsAdded(loadedItems.Select(vm => vm.System).IgnoreNulls());
            }

            return children;
        }

        /// <summary>
        /// Runs in the UI continuation. The tree is cleared first, so a null sequence leaves it
        /// empty without firing SourceChanged.
        /// </summary>
        private void LoadItems(IEnumerable<OccurrenceOrSystem> occurrences)
        {
            SourceCollection.Clear();

            if (occurrences == null)
            {
                return;
            }

            // Materialized once because the sequence is walked by Select, by the SystemsAdded
            // projection and by ToList; a lazy query would otherwise run several times.
            var occurrencesOrSystems = occurrences as OccurrenceOrSystem[] ?? occurrences.ToArray();
            var rootTreeViewItems = occurrencesOrSystems.Select(treeItemFactory).ToList();
            if (SystemsAdded != null)
            {
                SystemsAdded(occurrencesOrSystems.Select(vm => vm.System).IgnoreNulls());
            }

            SourceCollection.AddRangeUnique(rootTreeViewItems);
            // Replaces loadedItems with the roots, dropping children recorded by earlier
            // expansions.
            loadedItems = occurrencesOrSystems.ToList();
            SourceChanged.Fire();
        }

        /// <summary>
        /// Systems get SystemTreeItemViewModel and everything else ComponentTreeItemViewModel, each
        /// with its own new view.
        /// </summary>
        private SystemBrowserTreeItemViewModel CreateTreeViewItem(OccurrenceOrSystem occurrenceOrSystem)
        {
            SystemBrowserTreeItemViewModel treeItem = occurrenceOrSystem.IsSystem ? new SystemTreeItemViewModel(occurrenceOrSystem, new SystemBrowserTreeItemView())
                        : new ComponentTreeItemViewModel(occurrenceOrSystem, new SystemBrowserTreeItemView());

            Decorate(treeItem, false);
            return treeItem;
        }

        /// <summary>
        /// With update set, the existing decorators are cleared and rebuilt so the count and child
        /// list reflect a changed ChildCount; the lazy-children decorator is added only when a node
        /// is first created.
        /// </summary>
        private void Decorate(SystemBrowserTreeItemViewModel item, bool update)
        {
            if (update)
            {
                item.ClearDecorators();
            }

            item.Decorate(new HighlightDuplicatesTreeViewDecorator<OccurrenceOrSystem>(item));
            item.Decorate(new CountTreeViewDecorator<OccurrenceOrSystem>(item, x => x.ChildCount));
            // The child factory goes back through GetChildItems and CreateTreeViewItem, so every
            // level gets the same decorators and records its items in loadedItems.
            item.Decorate(new RecursiveHierarchyTreeViewDecorator<OccurrenceOrSystem>(item, p => GetChildItems(p).Select(CreateTreeViewItem), true));

            if (!update)
            {
                item.Decorate(new LazyChildrenTreeViewDecorator<OccurrenceOrSystem>(item));
            }
        }
        /// <summary>
        /// Only MemberAdded and MemberRemoved are handled; any other change type is ignored.
        /// </summary>
        private void SystemStructureChanged(SystemStructureChangeEvent change)
        {
            if (change.Type == SystemStructureChangeTypes.MemberAdded)
            {
                SystemMemberAdded(change.AffectedSystem);
            }
            else if (change.Type == SystemStructureChangeTypes.MemberRemoved)
            {
                SystemMemberRemoved(change.AffectedSystem, change.AffectedOccurrence);
            }
        }

        /// <summary>
        /// When the system has a component occurrence, that occurrence's Article property is
        /// reloaded and its nodes count one more child; the system's own nodes are then bumped in
        /// every case.
        /// </summary>
        private void SystemMemberAdded(Domain.System system)
        {
            if (system.SystemComponent != null)
            {
                var articleProperty = occurrencePropertyMapper.GetProperty<Article>(o => o.Article);
                builderFactory.Get<Occurrence>().Reload(system.SystemComponent, new List<IAttributeDefinition> { articleProperty });

                RefreshTreeItems(manager.Create(system.SystemComponent));
            }

            RefreshTreeItems(manager.Create(system));
        }

        /// <summary>
        /// Finds the occurrence's nodes whose parent shows this system, detaches each one and
        /// lowers the parent's ChildCount, e.g. from 3 to 2, before re-decorating and refreshing
        /// the parent.
        /// </summary>
        private void SystemMemberRemoved(Domain.System system, Occurrence occurrence)
        {
            var systemItem = manager.Create(system);
            var occurrenceItem = manager.Create(occurrence);
            var systemTreeViewItems = GetItemsForObject(occurrenceItem).Where(x => x.Parent != null && x.Parent.Item.Equals(systemItem));
            systemTreeViewItems.ForEach(o =>
            {
                var parent = o.Parent;
                parent.Children.Remove(o);
                var systemTreeViewItem = ((SystemBrowserTreeItemViewModel)parent);
                systemTreeViewItem.Model.ChildCount--;
                Decorate(systemTreeViewItem, true);
                parent.Refresh();
            });
        }

        /// <summary>
        /// Only refreshes the matching nodes; no data is reloaded and no children are added or
        /// removed.
        /// </summary>
        private void SystemChanged(IEnumerable<Domain.System> systems)
        {
            foreach (var system in systems)
            {
                var systemItem = manager.Create(system);
                var systemTreeViewItem = GetItemsForObject(systemItem);
                systemTreeViewItem.ForEach(x => x.Refresh());
            }
        }

        private void SystemDeleted(IList<Domain.System> systems)
        {
            foreach (var system in systems)
            {
                var systemItem = manager.Create(system);
                RemoveChild(systemItem);
            }
        }

        /// <summary>
        /// A system with a component occurrence gets no root node of its own; instead the
        /// component's nodes count one more child and expand. Any other system becomes a new root
        /// node.
        /// </summary>
        private void SystemAdded(IList<Domain.System> systems)
        {
            foreach (var system in systems)
            {
                var systemItem = manager.Create(system);

                if (system.SystemComponent != null)
                {
                    var systemComponentItem = manager.Create(system.SystemComponent);
                    AddChildParent(systemComponentItem);
                }
                else
                {
                    AddChild(systemItem);
                }
            }
        }

        /// <summary>
        /// Collects the occurrence's nodes and their expanded descendants, reloads their data, then
        /// refreshes them; reloading first makes the refresh show current values.
        /// </summary>
        private void OccurrenceChanged(IEnumerable<Occurrence> occurrences)
        {
            foreach (var occurrence in occurrences)
            {
                var occurrenceItem = manager.Create(occurrence);
                var itemTreeItems = new List<ITreeItemViewModel>();
                GetExpandedSubTree(occurrenceItem, itemTreeItems);
                ReloadTreeItems(itemTreeItems);
                itemTreeItems.ForEach(x => x.Refresh());
            }
        }

        /// <summary>
        /// Splits nodes into distinct systems and occurrences, testing IsSystem before
        /// IsOccurrence, and reloads each group in at most one batch call; an empty group is
        /// skipped.
        /// </summary>
        private void ReloadTreeItems(IEnumerable<ITreeItemViewModel> treeItems)
        {
            var systems = new List<Domain.System>();
            var occurrences = new List<Occurrence>();

            foreach (var treeItem in treeItems)
            {
                var item = (OccurrenceOrSystem)treeItem.Item;

                if (item.IsSystem && !systems.Contains(item.System))
                {
                    systems.Add(item.System);
                }
                else if (item.IsOccurrence && !occurrences.Contains(item.Occurrence))
                {
                    occurrences.Add(item.Occurrence);
                }
            }

            if (systems.Any())
            {
                builderFactory.Get<Domain.System>().Reload(systems);
            }

            if (occurrences.Any())
            {
                builderFactory.Get<Occurrence>().Reload(occurrences);
            }
        }

        private void OccurrenceDeleted(IList<Occurrence> occurrences)
        {
            foreach (var occurrence in occurrences)
            {
                var occurrenceItem = manager.Create(occurrence);
                RemoveChild(occurrenceItem);
            }
        }

        /// <summary>
        /// An occurrence that belongs to systems bumps the child count of each of those systems'
        /// nodes; only an occurrence with no systems becomes a new root node.
        /// </summary>
        private void OccurrenceAdded(IList<Occurrence> occurrences)
        {
            foreach (var occurrence in occurrences)
            {
                var occurrenceItem = manager.Create(occurrence);

                if (occurrence.MemberOfSystems != null && occurrence.MemberOfSystems.Any())
                {
                    foreach (var system in occurrence.MemberOfSystems)
                    {
                        AddChildParent(manager.Create(system));
                    }
                }
                else
                {
                    AddChild(occurrenceItem);
                }
            }
        }

        /// <summary>
        /// Builds a fully decorated node and hands it to the base class's AddItem.
        /// </summary>
        private void AddChild(OccurrenceOrSystem systemComponent)
        {
            var newSystemTreeItem = CreateTreeViewItem(systemComponent);

            AddItem(newSystemTreeItem);
        }

        /// <summary>
        /// Creates no node; it raises the parent's ChildCount and rebuilds its decorators, so the
        /// new child appears when the hierarchy decorator builds the children.
        /// </summary>
        private void AddChildParent(OccurrenceOrSystem parent)
        {
            RefreshTreeItems(parent);
        }

        /// <summary>
        /// Nodes are collected before DeleteItem so their parents are still known afterwards. A
        /// root node has a null Parent, the cast of null gives null, and such nodes are skipped.
        /// </summary>
        private void RemoveChild(OccurrenceOrSystem item)
        {
            var itemTreeItems = GetItemsForObject(item);
            DeleteItem(item);

            foreach (var systemTreeItem in itemTreeItems.Select(x => x.Parent))
            {
                var systemTreeViewItem = ((SystemBrowserTreeItemViewModel)systemTreeItem);

                if (systemTreeViewItem != null)
                {
                    systemTreeViewItem.Model.ChildCount--;
                    Decorate(systemTreeViewItem, true);
                    systemTreeItem.Refresh();
                }
            }
        }

        /// <summary>
        /// Each call adds exactly one to ChildCount per matching node, e.g. 2 becomes 3, then
        /// re-decorates and expands the node so the new child is shown.
        /// </summary>
        private void RefreshTreeItems(OccurrenceOrSystem item)
        {
            foreach (var treeItem in GetItemsForObject(item))
            {
                var systemTreeItem = (SystemBrowserTreeItemViewModel)treeItem;
                systemTreeItem.Model.ChildCount++;
                Decorate(systemTreeItem, true);
                systemTreeItem.IsExpanded = true;
            }
        }

        private void OnDoubleClick(object obj)
        {
            scope.For<Occurrence>().Selection.Highlight.FireAfter(
               scope.For<Occurrence>().Selection.Get().AsList());
        }
    }
}
