/*
 * Builds the context menu for rooms selected in the template usage list. It contains one bold
 * open-room command, typed for this list's view model, followed by a separator, and is assembled
 * through the shared context menu builder.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.MainViews;
using Desktop.Rooms.Commands;
using Domain;
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Rooms.TemplateUsageList
{
  public class TemplateUsageListViewModelContextMenuItemsProvider
  {
    private readonly IPerspectiveModule module;
    private readonly ICommandFactory cmdFactory;

    public TemplateUsageListViewModelContextMenuItemsProvider(IPerspectiveModule module, ICommandFactory cmdFactory)
    {
      this.module = module;
      this.cmdFactory = cmdFactory;
    }

    public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Room> selection)
    {
      var openButPinItem = cmdFactory.Create<OpenRoomCommand<Room, TemplateUsageListViewModel>>();

      // TemplateUsageListViewModel.ContextMenuItems turns this sequence into a list on every read.
      return new ContextMenuItemsProvider(selection, module)
        .Add(openButPinItem, vm => vm.IsBold = true)
        .AddSeparator()
        .GetMenuItems();
    }
  }
}
