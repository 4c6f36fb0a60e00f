/*
 * Drives the group element picker dialog: a tree of available elements and a sorted list of
 * included elements. Populate seeds the included list from the data provider and then builds the
 * tree; adding moves elements from the tree selection or a double-clicked tree item into the list
 * and hides them in the tree, and removing reverses both steps. The internal collection is the one
 * record of inclusion, read by GetSelectedGroupElementKeys and by IsGroupElementInUse, which
 * filters out duplicates. Ok and Cancel set DialogResult and close.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Domain.DynGui;

using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Frontend.WPF.VisualTree;

using Infrastructure.Extensions;

using JetBrains.Annotations;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public class GroupElementPickerViewModel : ViewModelBase
    {
        private readonly GroupElementTreeWidgetFactory treeViewFactory;

        private readonly ObservableCollection<IIncludedGroupElement> internalIncludedGroupElements;

        private GroupElementTreeWidgetViewModel availableGroupElementsTree;

        private IGroupElementDataProvider dataProvider;

        public GroupElementPickerViewModel()
        {
            // The factory receives IsGroupElementInUse as a callback, so the tree it builds can
            // query the current inclusion state.
            this.treeViewFactory = new GroupElementTreeWidgetFactory(this.IsGroupElementInUse, GroupElementTreeWidgetViewModel.HideItemsOnDoubleClick.Yes);

            this.internalIncludedGroupElements = new ObservableCollection<IIncludedGroupElement>();
            this.SelectedIncludedGroupElements = new ObservableCollection<IIncludedGroupElement>();
            // The list selection only affects whether Remove is possible, so only that command is
            // refreshed.
            this.SelectedIncludedGroupElements.CollectionChanged += (sender, args) => this.OnFlatListSelectionChanged();

            this.SetupSortedCollection();
            this.OkCommand = new DelegateCommand(args => this.Ok());
            this.CancelCommand = new DelegateCommand(args => this.Cancel());
            // Double-clicking the included list is enabled only while it holds at least one
            // element.
            this.IncludedGroupElementsDoubleClickedCommand = new DelegateCommand(
                this.OnIncludedGroupElementsListDoubleClick,
                o => this.internalIncludedGroupElements.Any());
            this.AddCommand = new DelegateCommand(this.Add, this.CanAdd);
            this.RemoveCommand = new DelegateCommand(this.Remove, this.CanRemove);
        }

        public DelegateCommand IncludedGroupElementsDoubleClickedCommand { get; }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand AddCommand { get; }

        public DelegateCommand RemoveCommand { get; }

        public GroupElementTreeWidgetViewModel AvailableGroupElementsTree
        {
            get => this.availableGroupElementsTree;

            private set
            {
                this.availableGroupElementsTree = value;
                this.Notify(nameof(this.AvailableGroupElementsTree));
            }
        }

        public ObservableCollection<IIncludedGroupElement> SelectedIncludedGroupElements { get; set; }

        public ICollectionView IncludedGroupElements { get; private set; }

        /// <summary>
        /// Lazy projection: keys are read from the collection when the caller enumerates, not when
        /// this method is called.
        /// </summary>
        public IEnumerable<GroupElementKey> GetSelectedGroupElementKeys()
        {
            return this.internalIncludedGroupElements.Select(includedGroupElement => includedGroupElement.Key);
        }

        public void Populate([NotNull] IGroupElementDataProvider groupElementDataProvider)
        {
            // Arguments
            groupElementDataProvider.ThrowIfNull(nameof(groupElementDataProvider));

            // Setup data provider
            this.dataProvider = groupElementDataProvider;

            // Setup initial selections
            this.internalIncludedGroupElements.CollectionChanged -= this.OnIncludedGroupElementsCollectionChanged;
            // The change handler is detached while seeding, so the initial elements raise no
            // CanExecuteChanged, and the -= before += keeps it from being attached twice on
            // repeated calls. On the first call the tree is still null, so nothing is hidden here;
            // the list is filled before the tree is built, and existing entries are not cleared.
            this.AddIncludedGroupElements(this.dataProvider.GetIncludedGroupElements());
            this.internalIncludedGroupElements.CollectionChanged += this.OnIncludedGroupElementsCollectionChanged;

            // Setup tree view
            this.SetupAvailableAttributesTreeView();
        }

        private void OnIncludedGroupElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            this.RaiseCanExecuteChanged();
        }

        private void Add(object available)
        {
            // Cast throws if the tree selection holds anything other than containers.
            var selected = ((IEnumerable<object>)this.AvailableGroupElementsTree.Selection).Cast<GroupElementPickerItemContainer>();

            this.AvailableGroupElementsTree.HideFromAvailableGroupElementsList(selected);
            // The whole selection is hidden first; AddGroupElementsFromContainer then drops
            // elements that are already included.
            this.AddGroupElementsFromContainer(selected);
            this.RaiseCanExecuteChanged();
        }

        private bool CanAdd(object unused)
        {
            // The null check covers the time before Populate has built the tree.
            return this.AvailableGroupElementsTree != null && this.AvailableGroupElementsTree.Selection.Any();
        }

        private void Remove(object available)
        {
            // ToList snapshots the selection first, so the loop does not enumerate a collection
            // that removals may change.
            var items = this.SelectedIncludedGroupElements.ToList();

            items.ForEach(includedGroupElement =>
                {
                    this.RemoveIncludedGroupElement(includedGroupElement);
                });

            this.RaiseCanExecuteChanged();
        }

        private bool CanRemove(object unused)
        {
            return this.SelectedIncludedGroupElements.Any();
        }

        private void AddIncludedGroupElements(IEnumerable<IIncludedGroupElement> includedGroupElements)
        {
            // Tree items are matched by StringId; before the tree exists only the list is updated.
            this.AvailableGroupElementsTree?.HideTreeViewItemsFor(includedGroupElements.Select(ige => ige.StringId));

            this.AddToEndOfList(includedGroupElements);
        }

        private void AddToEndOfList(IEnumerable<IIncludedGroupElement> includedGroupElements)
        {
            this.internalIncludedGroupElements.AddRangeUnique(includedGroupElements);
        }

        private void RemoveIncludedGroupElement(IIncludedGroupElement includedGroupElement)
        {
            // Reverses AddIncludedGroupElements for one element: the tree item is shown again by
            // StringId, then the element leaves the list.
            this.AvailableGroupElementsTree.ShowTreeViewItemFor(includedGroupElement.StringId);
            this.internalIncludedGroupElements.Remove(includedGroupElement);
        }

        private void SetupAvailableAttributesTreeView()
        {
            // Reset the tree view
            if (this.AvailableGroupElementsTree != null)
            {
                // Handlers are detached from the old tree before it is replaced, so a discarded
                // tree cannot still call into this view model.
                this.AvailableGroupElementsTree.SelectionChanged.RemoveHandler(this.OnTreeViewSelectionChanged);
                this.AvailableGroupElementsTree.ItemDoubleClicked.RemoveHandler(this.OnTreeViewItemContainerDoubleClicked);
            }

            var availableGroupElementsHierarchy = this.dataProvider.GetAllAvailableGroupElementsAsHierarchy();
            this.AvailableGroupElementsTree = this.treeViewFactory.BuildTreeView(availableGroupElementsHierarchy);

            this.AvailableGroupElementsTree.SelectionChanged += this.OnTreeViewSelectionChanged;
            this.AvailableGroupElementsTree.ItemDoubleClicked += this.OnTreeViewItemContainerDoubleClicked;
        }

        private void SetupSortedCollection()
        {
            // Live sorting on No keeps the view ascending by No as elements are appended, e.g.
            // adding No 7 to a list showing 3, 9 displays 3, 7, 9. The cast relies on the default
            // view of this collection being a ListCollectionView.
            var groupAttributeView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.internalIncludedGroupElements);
            groupAttributeView.IsLiveSorting = true;
            groupAttributeView.LiveSortingProperties.Add(nameof(IIncludedGroupElement.No));
            groupAttributeView.SortDescriptions.Add(new SortDescription(nameof(IIncludedGroupElement.No), ListSortDirection.Ascending));
            this.IncludedGroupElements = groupAttributeView;
        }

        private void OnTreeViewItemContainerDoubleClicked(GroupElementPickerItemContainer clickedContainer)
        {
            this.AddGroupElementsFromContainer(new[] { clickedContainer });
        }

        private void AddGroupElementsFromContainer(IEnumerable<GroupElementPickerItemContainer> containers)
        {
            // Each container expands to its elements, those already included by StringId are
            // dropped, and the rest are converted with ToIncludedGroupElements.
            var includedGroupElements = containers
                .SelectMany(container => container.GetAvailableGroupElementsRecursive())
                .Where(groupElement => !IsGroupElementInUse(groupElement))
                .ToIncludedGroupElements();

            this.AddIncludedGroupElements(includedGroupElements);
        }

        private bool IsGroupElementInUse(IAvailableGroupElement groupElement)
        {
            // Matching is by StringId rather than by reference, so separately built available and
            // included objects for the same element still match.
            return this.internalIncludedGroupElements
                .Any(includedGroupElement => includedGroupElement.StringId == groupElement.StringId);
        }

        private void OnIncludedGroupElementsListDoubleClick(object args)
        {
            // The command argument is taken to be the mouse event; walking up from its
            // OriginalSource finds the clicked row, and a double-click outside any row yields null
            // and is ignored.
            var listView = VisualLogicTreeHelper.TryFindParent<ListViewItem>((FrameworkElement)((MouseButtonEventArgs)args).OriginalSource);
            if (listView == null)
            {
                return;
            }

            var includedGroupElement = (IIncludedGroupElement)listView.DataContext;
            this.RemoveIncludedGroupElement(includedGroupElement);
        }

        private void RaiseCanExecuteChanged()
        {
            // Refreshes both buttons after a change that may affect either.
            this.AddCommand.RaiseCanExecuteChanged();
            this.RemoveCommand.RaiseCanExecuteChanged();
        }

        private void OnTreeViewSelectionChanged(IEnumerable<object> available)
        {
            this.AddCommand.RaiseCanExecuteChanged();
        }

        private void Cancel()
        {
            // DialogResult is set before Close so the result is in place when the window closes.
            this.DialogResult = false;
            this.Close();
        }

        private void Ok()
        {
            this.DialogResult = true;
            this.Close();
        }

        private void OnFlatListSelectionChanged()
        {
            this.RemoveCommand.RaiseCanExecuteChanged();
        }
    }
}
