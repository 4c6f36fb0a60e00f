/*
 * Shows the project's room levels as a searchable drag-and-drop tree under one root node, and
 * keeps the tree selection in step with the mediator's global selection. Levels are loaded through
 * the async helper and rebuilt into tree items after every add, delete or edit of a room level,
 * and on refresh or reload messages. The selection preserver and SetTreeSelectionToGlobalSelection
 * decide what is selected after each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Views;
using Desktop.Rooms;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Multithreading;
using Languages;
using Infrastructure.Extensions;

namespace Desktop.Rooms.Navigation
{
  /// <summary>
  /// ViewModel for TreeView Room functions
  /// </summary>
  public class RoomFunctionTreeViewModel : BaseNavigationTabViewModel<ProjectEntity, RoomLevel, TreeView>
  {
    private readonly IAsyncHelper asyncHelper;
    private readonly RoomFunctionTreeViewContextMenu contextMenu;
    private readonly IRoomLevelDragAndDropManager dragAndDropManager;
    private readonly RoomLevelMapperBuilder builder;

    public RoomFunctionTreeViewModel(TreeView view, Mediator scope, ProjectEntity rootNode,IAsyncHelper asyncHelper,
       RoomFunctionTreeViewContextMenu contextMenu, IPerspectiveModule currentPerspective, IRoomLevelDragAndDropManager dragAndDropManager, RoomLevelMapperBuilder builder)
      : base(view, scope, rootNode, currentPerspective)
    {
      this.asyncHelper = asyncHelper;
      this.contextMenu = contextMenu;
      this.dragAndDropManager = dragAndDropManager;
      this.builder = builder;

      // The first callback collapses the tree selection to the root item, and First throws if the
      // source holds no RootModel item. The second callback puts back a saved list of selected
      // items.
      SelectionPreserver = new SelectionPreserver<ProjectEntity, RoomLevel>(scope, () =>
      {
        // By setting selection to root when we refresh trees selection
        // all selected objects outside navigation module is preserved
        var root = (RootModel) TreeView.Source.First(tvi => tvi.Item is RootModel).Item;
        TreeView.Selection = new List<RootModel> { root };
      }, (selectedItems) => 
      {
        TreeView.Selection = selectedItems;
      });
    }

    public static string PaneTitle { get { return Language.GetLang("LANG_FUNCTIONS"); } }
    public override bool IsDefault { get { return true; } }
    protected override string PaneName { get { return PaneTitle; } }

    protected override void OnUpdateTreeViewSource()
    {
      IList<RoomLevel> levels = new List<RoomLevel>();
      // The second delegate reads levels, which the first assigns, so it relies on running after
      // the load. levels starts as an empty list and is never null.
      asyncHelper.Async(View, 
        () => levels = builder.Get().AsList(),
        () => {
          var descriptionFunc = new Func<RoomLevel, string>((x) => x.NameAndNumber);
          // Matches Name ignoring case. A level without a name yields null rather than false.
          var searchFunc = new Func<RoomLevel, string, bool?>((x, term) => x.Name?.Contains(term, StringComparison.CurrentCultureIgnoreCase));

          var children = RootTreeItemViewModel.Create<RoomLevel>(RootNode.Name, () => {
            // Top nodes are levels with no ParentId, and each node's children are the levels whose
            // ParentId equals its Id, both ordered by Number. E.g. A(Id 1, Number 2), B(Id 2,
            // Number 1), C(Id 3, ParentId 1) gives roots B then A, with C under A. Each child
            // lookup scans the whole list.
            return levels
              .Where(x => !x.ParentId.HasValue)
              .OrderBy(x => x.Number)
              .ToTreeView<RoomLevel>()
              .SearchBy(searchFunc).DragAndDrop(dragAndDropManager).WithLabel(descriptionFunc)
              .RecursiveChildren(x => levels.Where(l => l.ParentId == x.Id).OrderBy(y => y.Number)
                .ToTreeView().WithLabel(descriptionFunc).SearchBy(searchFunc).DragAndDrop(dragAndDropManager));
          }).ToList();
          
          TreeView.Source = children;

        });
    }
    protected override void SetTreeSelectionToGlobalSelection()
    {
      // Checks run in priority order: a selected project selects the root, otherwise selected room
      // levels are mirrored. Otherwise the saved selection is restored only if no room or
      // occurrence is selected and the root has children. Source.First() is reached only in that
      // last case and throws on an empty source.
      if (Scope.For<ProjectEntity>().Selection.Get().Any())
      {
        TreeView.Selection = new List<RootModel> { RootModel.Instance };
      }
      else if (Scope.For<RoomLevel>().Selection.Get().Any())
      {
        TreeView.Selection = Scope.For<RoomLevel>().Selection.Get().ToList();
      }
      else if (!Scope.For<Room>().Selection.Get().Any() && !Scope.For<Occurrence>().Selection.Get().Any() && TreeView.Source.First().Children.Count > 0)
      {
        RestoreSelection();
      }
    }

    protected override void OnSubscribeToGlobalEvents()
    {
      base.OnSubscribeToGlobalEvents();
      Messenger.GlobalMessenger.SubscribeTo<RefreshRoomsEvent>((_) => ReloadData());
      Messenger.GlobalMessenger.SubscribeTo<ReloadRoomLevelsEvent>((_) => ReloadData());

      Scope.For<RoomLevel>().Add.After += (al) => ReloadData();
      Scope.For<RoomLevel>().Delete.After += (al) => ReloadData();
      Scope.For<RoomLevel>().Edit.After += (list) => ReloadData();
    }

    protected override void OnUnsubscribeToGlobalEvents()
    {
      base.OnUnsubscribeToGlobalEvents();
      Messenger.GlobalMessenger.UnsubscribeFrom<RefreshRoomsEvent>(this);
      Messenger.GlobalMessenger.UnsubscribeFrom<ReloadRoomLevelsEvent>(this);
      // Removal is keyed on this instance, matching the anonymous handlers added above that have
      // no reference of their own.
      Scope.For<RoomLevel>().RemoveHandlersFor(this);
    }

    protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
    {
        return new TreeViewWidgetViewModel(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), UseVirtualization.True, true, contextMenu);
    }
  }
}
