/*
 * Backs a dialog where the user picks which attributes to include and in what order, with a tree
 * of available attributes on one side and a flat list of used attributes on the other. Populate
 * must be called first: it reads the configuration, the used attributes, an optional defaults
 * manager and the tree from an IAttributeDataProvider. Moving an attribute between the two sides
 * keeps them mirrored, so it is hidden in the tree while it is in the list and shown again when it
 * leaves. Each used attribute carries a 1-based CurrentPosition that the add, remove, move and
 * restore code keeps contiguous, and the list view sorts live on it. Commands re-check their
 * enabled state after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infrastructure;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Frontend.WPF.VisualTree;
using global::Languages;

namespace Frontend.Controls.WPF.AttributePicker
{
    public class AttributePickerViewModel : ViewModelBase
    {
        private readonly IViewFirstAttributeTreeWidgetFactory treeViewFactory;
        private readonly Domain.IUserPermission userPermission;
        /// <summary>
        /// Backing store for the used attributes. UsedAttributes is a sorted view over it for
        /// display, while code that needs every item regardless of order reads this collection
        /// directly.
        /// </summary>
        private readonly ObservableCollection<IIncludedAttribute> internalUsedAttributes;
        /// <summary>
        /// Set by Populate from the data provider. While it is false, DefaultManager is never
        /// assigned or subscribed, and each default command's CanExecute returns false before
        /// touching it.
        /// </summary>
        private bool managerHandlesDefaultOperations;
        private IViewFirstAttributeTreeWidgetViewModel availableAttributesTree;
        private IAttributeDataProvider dataProvider;
        private AttributePickerConfiguration configuration;

        public AttributePickerViewModel(IViewFirstAttributeTreeWidgetFactory treeWidgetFactory,
                                        Domain.IUserPermission userPermission)
        {
            treeViewFactory = treeWidgetFactory;
            this.userPermission = userPermission;
            internalUsedAttributes = new ObservableCollection<IIncludedAttribute>();
            // Because the view sorts by CurrentPosition, reordering only changes positions and
            // never moves items inside the collection.
            UsedAttributes = ConfigureSortingByPropertyName(internalUsedAttributes, nameof(IIncludedAttribute.CurrentPosition));
            SelectedUsedAttributes = new ObservableCollection<IIncludedAttribute>();
            // Selection changes only affect Remove, Up and Down, so only those commands are
            // refreshed.
            SelectedUsedAttributes.CollectionChanged += (sender, args) => OnFlatListSelectionChanged();
            OkCommand = new DelegateCommand(Ok, CanOk);
            CancelCommand = new DelegateCommand(Cancel);
            // Double-click removal is enabled only while the list has items.
            UsedAttributesDoubleClickedCommand = new DelegateCommand(OnUsedAttributesListDoubleClick
                                                                   , o => internalUsedAttributes.Any());
            RestoreDefaultCommand = new DelegateCommand(RestoreDefault, CanRestoreDefault);
            DeleteDefaultCommand = new DelegateCommand(DeleteDefault, CanDeleteDefault);
            SaveDefaultCommand = new DelegateCommand(SaveDefault, CanSaveDefault);
            AddCommand = new DelegateCommand(Add, CanAdd);
            RemoveCommand = new DelegateCommand(Remove, CanRemove);
            UpCommand = new DelegateCommand(MoveUp, CanMoveUp);
            DownCommand = new DelegateCommand(MoveDown, CanMoveDown);
        }

        public DelegateCommand UsedAttributesDoubleClickedCommand { get; }
        public DelegateCommand OkCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public DelegateCommand SaveDefaultCommand { get; }
        public DelegateCommand RestoreDefaultCommand { get; }
        public DelegateCommand DeleteDefaultCommand { get; }
        public DelegateCommand UpCommand { get; }
        public DelegateCommand DownCommand { get; }
        public DelegateCommand AddCommand { get; }
        public DelegateCommand RemoveCommand { get; }

        public IViewFirstAttributeTreeWidgetViewModel AvailableAttributesTree
        {
            get => availableAttributesTree;
            private set
            {
                availableAttributesTree = value;
                Notify(nameof(AvailableAttributesTree));
            }
        }

        /// <summary>
        /// Shown only to admins and only when the provider supports defaults. Populate raises the
        /// change notification because it sets the flag.
        /// </summary>
        public Visibility AdminCommandsVisible => userPermission.IsAdmin && managerHandlesDefaultOperations
                                                      ? Visibility.Visible
                                                      : Visibility.Collapsed;

        public IDefaultAttributesManager DefaultManager { get; set; }
        public ObservableCollection<IIncludedAttribute> SelectedUsedAttributes { get; set; }
        public ICollectionView UsedAttributes { get; private set; }
        public string TooManyAttributesText => BuildTooManyAttributesString();

        /// <summary>
        /// Also true when no configuration is set, since CanOk then returns false.
        /// </summary>
        public bool ShowTooManyAttributesWarning => !CanOk(null);

        private AttributePickerConfiguration Configuration
        {
            get => configuration;
            set
            {
                // The warning, its text and OK's enabled state all depend on the maximum, so they
                // are refreshed whenever the configuration changes.
                configuration = value;
                Notify(() => ShowTooManyAttributesWarning);
                Notify(() => TooManyAttributesText);
                OkCommand.RaiseCanExecuteChanged();
            }

        }
        
        public IEnumerable<IIncludedAttribute> GetUsedAttributes()
        {
            // Returns a copy ordered by position, so callers get the final order and are
            // unaffected by later edits to the list.
            return internalUsedAttributes.OrderBy(ia => ia.CurrentPosition).ToList();
        }

        public void Teardown()
        {
            // Guarded the same way as the subscription in Populate, because DefaultManager is only
            // set and subscribed when defaults are supported.
            if (managerHandlesDefaultOperations)
            {
                DefaultManager.DefaultRestored.RemoveHandler(OnRestoredDefault);
            }
        }

        /// <summary>
        /// Must run before the dialog is used, since Remove, Add and the tree handlers dereference
        /// AvailableAttributesTree and dataProvider, which only this method sets.
        /// </summary>
        public void Populate(IAttributeDataProvider attributeDataProvider)
        {
            attributeDataProvider.ThrowIfNull("attributeDataProvider");
            Configuration = attributeDataProvider.Configuration;
            dataProvider = attributeDataProvider;
            managerHandlesDefaultOperations = dataProvider.SupportsDefaultOperations();
            Notify(() => AdminCommandsVisible);

            if (managerHandlesDefaultOperations)
            {
                DefaultManager = dataProvider.GetDefaultsManager();
                DefaultManager.DefaultRestored += OnRestoredDefault;
            }

            // On the first call the tree does not exist yet, so AddUsedAttributes skips hiding.
            // The tree is then built with IsAttributeInUse, which already sees these attributes.
            AddUsedAttributes(dataProvider.GetUsedAttributes());
            SetupAvailableAttributesTreeView();
            
            RaiseCanExecuteOnDefaultCommands();
        }

        private static ICollectionView ConfigureSortingByPropertyName(ObservableCollection<IIncludedAttribute> collection, string propertyName)
        {
            // The collection's default view is a ListCollectionView for an ObservableCollection,
            // and bindings to the collection itself share it. Live sorting re-sorts an item as
            // soon as the named property changes, so swapping two positions reorders the visible
            // list.
            var view = (ListCollectionView) CollectionViewSource.GetDefaultView(collection);
          
            view.IsLiveSorting = true;
            view.LiveSortingProperties.Add(propertyName);   
          
            view.SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Ascending));
                        
            return view;            
        }        
        
        private string BuildTooManyAttributesString()
        {
            // With no configuration, the message is built with a maximum of 0.
            return Language.GetLang("LANG_TO_MANY_COLUMNS",  Configuration?.MaxIncludedAttributes ?? 0); 
        }

        /// <summary>
        /// Subscribed only by AddToEndOfList after its own bulk add, so appends made there are
        /// numbered by AddToEndOfList and not here.
        /// </summary>
        private void OnUsedAttributesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            RemoveHolesInCurrentPositionSequence(args);
            RaiseCanExecuteChanged();
        }

        private void RemoveHolesInCurrentPositionSequence(NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var removedAttribute in args.OldItems.Cast<IIncludedAttribute>())
                {
                    // Positions are 1-based and Count is already the size after removal, so index
                    // runs from the removed position up to the old last position. ElementAt(index
                    // - 1) in the sorted view is the item that sat one place later, and
                    // decrementing it closes the gap. Example: with 1,2,3,4, removing 2 makes
                    // Count 3, and index 2 and 3 shift the former 3 and 4 down to 2 and 3.
                    for (int index = removedAttribute.CurrentPosition;
                         index < internalUsedAttributes.Count + 1;
                         index++)
                    {
                        UsedAttributes.Cast<IIncludedAttribute>()
                                      .ElementAt(index - 1)
                                      .CurrentPosition--;
                    }
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Add)
            {
                // Count already includes the added items, so for a single added item this is its
                // 1-based last position.
                int nextPosition = internalUsedAttributes.Count;

                foreach (var addedAttribute in args.NewItems.Cast<IIncludedAttribute>())
                {
                    addedAttribute.CurrentPosition = nextPosition;
                    nextPosition++;
                }
            }

            // The contiguity check runs only when GaltenixInfo.DebugBuild() returns true.
            if (GaltenixInfo.DebugBuild())
            {
                ThrowIfOutOfOrder();
            }
        }

        private void ThrowIfOutOfOrder()
        {
            // The Any guard matters because IsSequential calls Min, which throws on an empty
            // sequence.
            if (internalUsedAttributes.Any() && (AreAllCurrentPositionsSequential() == false))
            {
                throw new InvalidOperationException("Elements out of order");
            }
        }

        private void RaiseCanExecuteOnDefaultCommands()
        {
            RestoreDefaultCommand.RaiseCanExecuteChanged();
            DeleteDefaultCommand.RaiseCanExecuteChanged();
            SaveDefaultCommand.RaiseCanExecuteChanged();
        }

        private void Add(object unused)
        {
            // The tree selection is cast to containers and listed once, and that same list drives
            // both hiding in the tree and adding to the list.
            var containers = AvailableAttributesTree.Selection.Cast<AttributePickerItemContainer>().AsList();
            AvailableAttributesTree.HideFromAvailableAttributesList(containers);
            AddAttributesFromContainer(containers);
            RaiseCanExecuteChanged();
        }

        private bool CanAdd(object unused)
        {
            return AvailableAttributesTree != null && AvailableAttributesTree.Selection.Any();
        }
        
        private void Remove(object unused)
        {
            // Works on a copy, so removals do not change the sequence being enumerated.
            // RemoveInUseAttribute skips mandatory items in the selection.
            var selected = SelectedUsedAttributes.ToList();
            selected.Reverse();
            
            selected.ToList().ForEach(usedAttribute =>
            {
                RemoveInUseAttribute(usedAttribute);
            });
                        
            RaiseCanExecuteChanged();
        }

        private bool CanRemove(object unused)
        {
            // Enabled when at least one selected item can really be removed, since mandatory ones
            // are skipped on execution.
            return SelectedUsedAttributes.Any(ua => !ua.IsMandatory);
        }

        private void AddUsedAttributes(IEnumerable<IIncludedAttribute> usedAttributes)
        {
            var addedAttributes = usedAttributes.AsList();
            // Null-conditional because Populate adds the initial attributes before the tree is
            // built.
            AvailableAttributesTree?.HideTreeViewItemsFor(addedAttributes.Select(ua => ua.StringId));
            AddToEndOfList(addedAttributes);
        }

        private void AddToEndOfList(IEnumerable<IIncludedAttribute> addedAttributes)
        {
            List<IIncludedAttribute> list = addedAttributes.ToList();
            // The change handler is detached during the bulk add so the positions assigned below
            // stay as set. Re-attaching at the end also subscribes it for the first time during
            // the initial Populate, because removing an unsubscribed handler does nothing.
            internalUsedAttributes.CollectionChanged -= OnUsedAttributesCollectionChanged;

            // Appends after the current highest position, and an empty list starts at 1. Example:
            // with positions 1 to 3, adding two items gives them 4 and 5.
            int nextCurrentPosition = internalUsedAttributes.Any() ? internalUsedAttributes.Max(i => i.CurrentPosition) + 1 : 1;

            foreach (IIncludedAttribute included in list)
            {
                included.CurrentPosition = nextCurrentPosition;
                nextCurrentPosition++;
            }

            internalUsedAttributes.AddRangeUnique(list);
            internalUsedAttributes.CollectionChanged += OnUsedAttributesCollectionChanged;
            RaiseCanExecuteChanged();
        }

        private void RemoveInUseAttribute(IIncludedAttribute includedAttribute, bool removeMandatory = false)
        {
            if (removeMandatory == false && includedAttribute.IsMandatory) return;
            
            // Once the change handler is attached, this removal fires it and the remaining
            // positions are renumbered.
            internalUsedAttributes.Remove(includedAttribute);
            AvailableAttributesTree.ShowTreeViewItemFor(includedAttribute.StringId, makeSelected: true);
        }

        private void MoveUp(object unused)
        {
            // Each selected item swaps positions with the item directly above it. Ascending order
            // lets a contiguous block move as a unit: selecting B and C in A,B,C first swaps B
            // with A, then C with A, giving B,C,A.
            foreach (IIncludedAttribute includedAttribute in SelectedUsedAttributes.OrderBy(a => a.CurrentPosition).ToList())
            {
                int desiredIndex = includedAttribute.CurrentPosition - 1;
                // Single throws unless exactly one item holds the target position. CanMoveUp rules
                // out position 1, and contiguous positions guarantee the match.
                IIncludedAttribute precedingIncludedAttribute = internalUsedAttributes.Single(usedItem => usedItem.CurrentPosition == desiredIndex);
                includedAttribute.CurrentPosition--;
                precedingIncludedAttribute.CurrentPosition++;
            }

            RaiseCanExecuteChanged();
        }

        private bool CanMoveUp(object unused)
        {
            var selectionNotEmpty = SelectedUsedAttributes.Any();
            // Position 1 is the top, so if any selected item is already there the whole move is
            // disabled.
            var allCanMoveUp = SelectedUsedAttributes.All(usedAttribute => usedAttribute.CurrentPosition > 1);
            return selectionNotEmpty && allCanMoveUp;
        }

        private void MoveDown(object unused)
        {
            // Descending order mirrors MoveUp, so a selected block moves down together.
            foreach (IIncludedAttribute includedAttribute in SelectedUsedAttributes.OrderByDescending(u => u.CurrentPosition).ToList())
            {
                int desiredIndex = includedAttribute.CurrentPosition + 1;
                IIncludedAttribute followingIncludedAttribute = internalUsedAttributes.Single(usedItem => usedItem.CurrentPosition == desiredIndex);
                includedAttribute.CurrentPosition++;
                followingIncludedAttribute.CurrentPosition--;
            }
            
            RaiseCanExecuteChanged();
        }

        private bool CanMoveDown(object unused)
        {
            var selectionNotEmpty = SelectedUsedAttributes.Any();
            // Positions run from 1 to Count, so Count is the last position.
            int maxIndex = internalUsedAttributes.Count;
            var allCanMoveDown = SelectedUsedAttributes.All(usedAttribute => usedAttribute.CurrentPosition != maxIndex);
            return selectionNotEmpty && allCanMoveDown;
        }

        private bool CanSaveDefault(object unused)
        {
            // The short-circuit keeps DefaultManager, which is unset without default support, from
            // being called.
            return managerHandlesDefaultOperations && DefaultManager.CanSaveDefault(internalUsedAttributes);
        }

        private void SaveDefault(object unused)
        {
            DefaultManager.SaveDefault(internalUsedAttributes);
            RaiseCanExecuteOnDefaultCommands();
        }

        private bool CanDeleteDefault(object unused)
        {
            return managerHandlesDefaultOperations && DefaultManager.CanDeleteDefault();
        }

        private void DeleteDefault(object unused)
        {
            DefaultManager.DeleteDefault();
            RaiseCanExecuteOnDefaultCommands();
        }

        private bool CanRestoreDefault(object unused)
        {
            return managerHandlesDefaultOperations && DefaultManager.CanRestoreDefault(internalUsedAttributes);
        }

        private void RestoreDefault(object unused)
        {
            // Only asks the manager. The list itself is rebuilt in OnRestoredDefault, which
            // Populate subscribed to DefaultRestored.
            DefaultManager.RestoreDefault();
        }

        private void OnRestoredDefault()
        {
            // Replaces the whole list with the provider's defaults. The change handler is detached
            // first so that emptying the list does not renumber it item by item. AddToEndOfList
            // then numbers the defaults from 1 in their stored order and re-attaches the handler.
            SelectedUsedAttributes.Clear();
            var containedAttributeStringIds = internalUsedAttributes.Select(att => att.StringId).ToList();
            internalUsedAttributes.CollectionChanged -= OnUsedAttributesCollectionChanged;
            // removeMandatory forces mandatory items out as well, and each removed attribute is
            // shown again in the tree as selected.
            internalUsedAttributes.ToList().ForEach(i => RemoveInUseAttribute(i, removeMandatory: true));

            var defaultAttributes = dataProvider.GetDefaultAttributes();
            AddUsedAttributes(defaultAttributes.OrderBy(ua => ua.CurrentPosition));
            
            // The removal loop showed the previous attributes as selected; this shows them again
            // with makeSelected false.
            containedAttributeStringIds.ForEach(stringId => { AvailableAttributesTree.ShowTreeViewItemFor(stringId, makeSelected: false); });
            RaiseCanExecuteChanged();
        }

        private void SetupAvailableAttributesTreeView()
        {
            // Unhooks from the previous tree before replacing it, so a repeated Populate does not
            // leave the old tree's events calling into this object.
            if (AvailableAttributesTree != null)
            {
                AvailableAttributesTree.SelectionChanged.RemoveHandler(OnTreeViewSelectionChanged);
                AvailableAttributesTree.ItemDoubleClicked.RemoveHandler(OnTreeViewItemContainerDoubleClicked);
            }

            var availableAttributeGroups = dataProvider.GetAllAvailableAttributesAsHierarchy();
            // The tree receives IsAttributeInUse so it can check the current list, and is set to
            // hide items on double-click.
            AvailableAttributesTree = treeViewFactory
                .WithInUseFunc(IsAttributeInUse)
                .WithHideOnDoubleClickRule(HideItemsOnDoubleClick.Yes)
                .BuildTreeView(availableAttributeGroups);

            AvailableAttributesTree.SelectionChanged += OnTreeViewSelectionChanged;
            AvailableAttributesTree.ItemDoubleClicked += OnTreeViewItemContainerDoubleClicked;
        }

        private void OnTreeViewItemContainerDoubleClicked(AttributePickerItemContainer clickedContainer)
        {
            // Only adds the attributes, because hiding the clicked item is left to the tree built
            // with HideItemsOnDoubleClick.Yes.
            AddAttributesFromContainer(new[] {clickedContainer});
        }

        private void AddAttributesFromContainer(IEnumerable<AttributePickerItemContainer> containers)
        {
            // A container can yield several attributes. Those already in the list are filtered
            // out, so adding a group twice does not duplicate entries. The filter is lazy and runs
            // when CreateFrom enumerates it.
            var attributesToAdd = containers.SelectMany(container => container.GetAttributes())
                                             .Where(attribute => IsAttributeInUse(attribute) == false);

            var usedAttributesCreatedFromAvailable = dataProvider.CreateFrom(attributesToAdd);
            AddUsedAttributes(usedAttributesCreatedFromAvailable);
        }
        
        private bool IsAttributeInUse(IAttribute attribute)
        {
            // Matching is by StringId through TechnicalEquals, not by object reference.
            return internalUsedAttributes.Any(inUseAttribute => inUseAttribute.StringId.TechnicalEquals(attribute.StringId));
        }

        private void OnUsedAttributesListDoubleClick(object args)
        {
            // The command receives the raw mouse event, and the click's source element is walked
            // up to its ListViewItem. A click outside any item yields null and does nothing.
            var removedItem = ((FrameworkElement) ((MouseButtonEventArgs) args).OriginalSource).TryFindParent<ListViewItem>();
            if (removedItem == null) return;
            var usedAttribute = (IncludedAttribute) removedItem.DataContext;
            if (usedAttribute.IsMandatory) return; // no removing mandatory attributes
            RemoveInUseAttribute(usedAttribute);
            // The collection-changed handler already refreshes the other commands after this
            // removal.
            RaiseCanExecuteOnDefaultCommands();
        }

        /// <summary>
        /// Central refresh after any list change. The warning depends on the item count, so it is
        /// notified here too.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            UpCommand.RaiseCanExecuteChanged();
            DownCommand.RaiseCanExecuteChanged();
            AddCommand.RaiseCanExecuteChanged();
            RemoveCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
            Notify(() => ShowTooManyAttributesWarning);
            RaiseCanExecuteOnDefaultCommands();
        }

        private bool AreAllCurrentPositionsSequential()
        {
            // Reads through the view but orders explicitly, so the check does not depend on live
            // sorting having caught up.
            return IsSequential(UsedAttributes.OfType<IIncludedAttribute>().OrderBy(ua => ua.CurrentPosition).Select(ua => ua.CurrentPosition));
        }

        private bool IsSequential(IEnumerable<int> values)
        {
            // Builds the expected run from the smallest value and compares it in order. Example:
            // 1,2,4 gives Range(1,3) = 1,2,3, which differs, so the values are not sequential.
            return Enumerable.Range(values.Min(), values.Count()).SequenceEqual(values);
        }

        private void OnTreeViewSelectionChanged(IEnumerable<object> unused)
        {
            AddCommand.RaiseCanExecuteChanged();
        }

        private void Cancel(object unused)
        {
            // Cancel closes regardless of the attribute limit, while OK is gated by CanOk.
            DialogResult = false;
            Close();
        }

        private void Ok(object unused)
        {
            DialogResult = true;
            Close();
        }

        private bool CanOk(object unused)
        {
            int? max = Configuration?.MaxIncludedAttributes;
            int used = internalUsedAttributes.Count;

            // A lifted comparison: it is false when no configuration is set. With a maximum of 10,
            // OK is enabled up to 10 attributes.
            return max >= used;
        }

        /// <summary>
        /// Raised by the constructor's CollectionChanged subscription on SelectedUsedAttributes.
        /// </summary>
        private void OnFlatListSelectionChanged()
        {
            RemoveCommand.RaiseCanExecuteChanged();
            UpCommand.RaiseCanExecuteChanged();
            DownCommand.RaiseCanExecuteChanged();
        }
    }
}
