/*
 * Drives the room-level selection dialog. The tree widget is created on first access and its
 * SelectionChanged event keeps the current selection here. OK is enabled only when exactly one
 * item is selected; OK passes that item to the callback and closes the view, while Cancel only
 * closes it.
 */
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.Dialogs
{
  public class SelectRoomLevelViewModel : ViewModelBase<SelectRoomLevelView>
  {
    private readonly Action<object> callback;
    private readonly ISqlExecuter executer;
    private readonly IItemPropertyMapper<RoomLevel> roomLevelPropertyMapper;
    private readonly IProjectService projectService;
    private readonly bool includeOtherProjects;
    private RoomLevelTreeWidgetViewModel treeView;
    /// <summary>
    /// Starts empty, so CanOK is false until the tree reports a selection.
    /// </summary>
    private IList<object> selection = new List<object>();

    public SelectRoomLevelViewModel(SelectRoomLevelView view, Action<object> callback, ISqlExecuter executer, IItemPropertyMapper<RoomLevel> roomLevelPropertyMapper, IProjectService projectService, bool includeOtherProjects) : base(view)
    {
      this.callback = callback;
      this.executer = executer;
      this.roomLevelPropertyMapper = roomLevelPropertyMapper;
      this.projectService = projectService;
      this.includeOtherProjects = includeOtherProjects;
      OkCommand = new DelegateCommand(OkAction);
      CancelCommand = new DelegateCommand(CancelAction);
    }
    public DelegateCommand OkCommand { get; set; }
    public DelegateCommand CancelCommand { get; set; }

    public TreeViewWidgetViewModel TreeView
    {
      get
      {
        // Created and subscribed only once, so the handler is never attached twice; ReloadItems
        // still runs on every read, rebuilding the items each time the getter is called.
        if (treeView == null)
        {
          treeView = new RoomLevelTreeWidgetViewModel(executer, projectService, roomLevelPropertyMapper, includeOtherProjects);
          treeView.SelectionChanged += OnSelectionChanged;
        }
        treeView.ReloadItems();
        return treeView;
      }
    }

    private void OnSelectionChanged(IEnumerable<object> selectedItems)
    {
      // Materialized so Count and First see a stable list; the notification makes bindings re-read
      // CanOK.
      selection = selectedItems.AsList();
      Notify(() => CanOK);
    }

    /// <summary>
    /// Zero or several selected items disable OK; OkAction takes the first item, so it expects at
    /// least one.
    /// </summary>
    public bool CanOK => selection.Count == 1;

    private void OkAction(object obj)
    {
      callback(selection.First());
      View.Close();
    }

    private void CancelAction(object obj)
    {
      View.Close();
    }
  }
}
