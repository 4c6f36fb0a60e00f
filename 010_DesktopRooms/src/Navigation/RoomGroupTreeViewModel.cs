/*
 * Navigation tab that shows room groups as a tree: a root node, room group types sorted by name,
 * and under each type the groups whose GroupType.Id matches it. Data is read from the item cache
 * in a background step, and the tree is then built in a second callback handed to the async
 * helper. The class keeps the tree selection in step with the mediator's selections for RootModel,
 * RoomGroup and RoomGroupType. The base class covers root and room-group selection, and this class
 * adds the RoomGroupType layer. Add, delete and edit events for groups or types, plus a reload
 * message, all trigger ReloadData.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Views;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Navigation
{
    public class RoomGroupTreeViewModel : BaseNavigationTabViewModel<RootModel, RoomGroup, TreeView>
    {
        private readonly IAsyncHelper asyncHelper;
        private readonly IItemCache cache;
        private readonly RoomGroupTreeViewContextMenu contextMenu;
        private readonly IRoomLevelDragAndDropManager dragAndDropManager;

        public RoomGroupTreeViewModel(TreeView view, Mediator scope, IAsyncHelper asyncHelper, IItemCache cache, RoomGroupTreeViewContextMenu roomGroupContextMenu, IPerspectiveModule currentPerspective, IRoomLevelDragAndDropManager dragAndDropManager)
            : base(view, scope, RootModel.Instance, currentPerspective)
        {
            this.asyncHelper = asyncHelper;
            this.cache = cache;
            contextMenu = roomGroupContextMenu;
            this.dragAndDropManager = dragAndDropManager;
            // The first callback selects the root globally, and the second pushes a given room
            // group into the tree; RestoreSelection relies on this preserver when no global
            // selection exists.
            SelectionPreserver = new SelectionPreserver<RootModel, RoomGroup>(scope,
                                                                              () => scope.For<RootModel>().Selection.Set(RootModel.Instance),
                                                                              roomGroup => TreeView.Selection = roomGroup);
        }

        /// <summary>
        /// Localized title, also reused as PaneName and as the root node's label.
        /// </summary>
        public static string PaneTitle => Language.GetLang("LANG_ZONES");

        public override bool IsDefault => true;

        protected override string PaneName => PaneTitle;

        public override void Focus()
        {
            // Room-group selection takes priority over type selection; if the root is globally
            // selected, RootModel wins over both.
            var executingType = Scope.For<RoomGroup>().Selection.Get().Any() ? typeof (RoomGroup) : typeof (RoomGroupType);
            Scope.Focus.Set(GetType(), IsRootGloballySelected() ? typeof(RootModel) : executingType);
        }

        protected override void OnUpdateTreeViewSource()
        {
            // Both lists are captured by the two lambdas below: the first fills them from the
            // cache, and the second reads them to build the tree.
            IList<RoomGroupType> groupTypes = new List<RoomGroupType>();
            IList<RoomGroup> groups = new List<RoomGroup>();

            asyncHelper.Async(View,
                               () =>
                               {
                                   // AsList takes a snapshot, so the tree is built from the lists
                                   // as they were at load time.
                                   groupTypes = cache.Items<RoomGroupType>().AsList();
                                   groups = cache.Items<RoomGroup>().AsList();
                               },
                               () =>
                               {
                                    // Children are found by matching type Id, so a group whose
                                    // type is not among the cached types appears nowhere. For
                                    // example, with types "B" and "A" and two groups of type A,
                                    // the tree shows A first, with both groups under it sorted by
                                    // name, and B with no children.
                                    var rootTreeItemViewModel = RootTreeItemViewModel.Create(
                                   Language.GetLang("LANG_ZONES"),
                                   () => groupTypes
                                           .OrderBy(rgt => rgt.Name)
                                           .ToTreeView()
                                           .WithLabel(GetRoomGroupTypeDescription)
                                           .SearchBy(RoomGroupTypeMatcher)
                                           .DragAndDrop(dragAndDropManager)
                                           .Children(roomGroupType => groups
                                                                          .Where(g => g.GroupType.Id == roomGroupType.Id)
                                                                          .OrderBy(rg => rg.Name)
                                                                          .ToTreeView()
                                                                          .WithLabel(GetRoomGroupDescription)
                                                                          .SearchBy(RoomGroupMatcher)
                                                                          .DragAndDrop(dragAndDropManager)));

                            // The source is a list holding the single root node.
                            TreeView.Source = rootTreeItemViewModel.ToList();
                                   });
        }

        protected override bool HandleSelectionFor(System.Type type, IEnumerable<object> selection)
        {
            // The base class handles root and room-group selections; when it does, any type
            // selection is dropped so only one kind stays selected.
            var handled = base.HandleSelectionFor(type, selection);

            if (handled)
            {
                Scope.For<RoomGroupType>().Selection.Clear();
            }
            else if (type == typeof(RoomGroupType))
            {
                // Clears the other selections first, so a type selection never coexists with a
                // room-group or root selection.
                OnSelectionCleared();
                Scope.For<RoomGroupType>().Selection.Set(selection.OfType<RoomGroupType>());
                Scope.Focus.Set(GetType(), typeof(RoomGroupType));
                return true;
            }

            // Returns false for types that neither this class nor the base handles.
            return handled;
        }

        protected override void OnSelectionCleared()
        {
            base.OnSelectionCleared();
            // Clearing also drops the type selection, which the base class does not know about.
            Scope.For<RoomGroupType>().Selection.Clear();
        }

        protected override void SetRootNodeSelection(IEnumerable<object> selection)
        {
            // Clears the types before the base sets the root selection, so a selection change
            // raised by the base already sees no type selected.
            Scope.For<RoomGroupType>().Selection.Clear();
            base.SetRootNodeSelection(selection);
        }

        protected override void SetTreeSelectionToGlobalSelection()
        {
            // Same priority as the context menu's checks, in reverse: root first, then room
            // groups, then types, and otherwise the preserved selection.
            if (Scope.For<RootModel>().Selection.Get().Any())
            {
                TreeView.Selection = new List<RootModel> {RootModel.Instance};
            }
            else if (Scope.For<RoomGroup>().Selection.Get().Any())
            {
                TreeView.Selection = Scope.For<RoomGroup>().Selection.Get().ToList();
            }
            else if (Scope.For<RoomGroupType>().Selection.Get().Any())
            {
                TreeView.Selection = Scope.For<RoomGroupType>().Selection.Get().ToList();
            }
            else
            {
                RestoreSelection();
            }
        }

        protected override void OnSubscribeToGlobalEvents()
        {
            base.OnSubscribeToGlobalEvents();
            Scope.For<RoomGroupType>().Selection.Changed.After += OnRoomGroupTypeGlobalSelectionChanged;

            // Each change to groups or types rebuilds the whole tree rather than patching a single
            // node.
            Scope.For<RoomGroup>().Add.After += al => ReloadData();
            Scope.For<RoomGroup>().Delete.After += al => ReloadData();
            Scope.For<RoomGroup>().Edit.After += list => ReloadData();

            Scope.For<RoomGroupType>().Add.After += al => ReloadData();
            Scope.For<RoomGroupType>().Delete.After += al => ReloadData();
            Scope.For<RoomGroupType>().Edit.After += list => ReloadData();

            // Clears both caches before reloading, so the rebuild reads new items instead of the
            // cached lists.
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<ReloadRoomGroupTypesEvent>(_ =>
			{
				cache.ClearCache<RoomGroupType>();
				cache.ClearCache<RoomGroup>();
				ReloadData();
			});
        }

        protected override void OnUnsubscribeToGlobalEvents()
        {
            base.OnUnsubscribeToGlobalEvents();
            Scope.For<RoomGroupType>().Selection.Changed.After -= OnRoomGroupTypeGlobalSelectionChanged;
            // The add, delete and edit handlers are lambdas, which -= cannot detach, so they are
            // removed by owner through RemoveHandlersFor.
            Scope.For<RoomGroupType>().RemoveHandlersFor(this);
            Scope.For<RoomGroup>().RemoveHandlersFor(this);

            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.UnsubscribeFrom<ReloadRoomGroupTypesEvent>(this);
        }

        protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
        {
            // Supplies the context menu provider to the tree widget, so right-clicks in the tree
            // call GetContextMenuItems.
            return new TreeViewWidgetViewModel(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), UseVirtualization.IfPossible, true, contextMenu);
        }

        private string GetRoomGroupTypeDescription(RoomGroupType roomGroupType)
        {
            return roomGroupType.Name;
        }

        private string GetRoomGroupDescription(RoomGroup roomGroup)
        {
            return roomGroup.Name;
        }

        private bool? RoomGroupMatcher(RoomGroup roomGroup, string matchString)
        {
            // Case-insensitive substring match in the current culture; for example, "north"
            // matches "North Wing".
            return roomGroup.Name.Contains(matchString, System.StringComparison.CurrentCultureIgnoreCase);
        }

        private bool? RoomGroupTypeMatcher(RoomGroupType roomGroupType, string matchString)
        {
            return roomGroupType.Name.Contains(matchString, System.StringComparison.CurrentCultureIgnoreCase);
        }

        private void OnRoomGroupTypeGlobalSelectionChanged(IEnumerable<RoomGroupType> newSelection)
        {
            // An empty selection is ignored, so clearing the global type selection leaves the
            // tree's current selection as it is.
            if (newSelection.Any())
            {
                TreeView.Selection = newSelection;
            }
        }
    }
}
