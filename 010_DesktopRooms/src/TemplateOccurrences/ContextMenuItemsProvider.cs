/*
 * Builds the context menu for selected template occurrences. It creates three commands through the
 * command factory and chains them into the shared context menu builder, which receives the
 * selection and perspective module: open article shown bold, go to item, a separator, then delete.
 */
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.MainViews;
using Desktop.Rooms.Commands;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using System.Collections.Generic;
using Domain.Services;

namespace Desktop.Rooms.TemplateOccurrences
{
  public class ContextMenuItemsProvider
  {
    private readonly IPerspectiveModule perspectiveModule;
    private readonly ICommandFactory cmdFactory;

    public ContextMenuItemsProvider(IPerspectiveModule perspectiveModule, ICommandFactory cmdFactory)
    {
      this.perspectiveModule = perspectiveModule;
      this.cmdFactory = cmdFactory;
    }

    public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<TemplateOccurrence> selection)
    {
      var openArticleItem = cmdFactory.Create<OpenArticleForTemplateOccurrenceCommand>();
      var gotoItemBoundOccurrenceItem = cmdFactory.Create<GotoItemFromTemplateOccurrenceCommand>();
      var deleteOccurrenceItem = cmdFactory.Create<DeleteTemplateOccurrenceCommand>();

      // This class has the same simple name as the shared builder, so the full namespace is needed
      // to construct the shared one rather than this class.
      return new Desktop.Common.ContextMenus.ContextMenuItemsProvider(selection, perspectiveModule)
        .Add(openArticleItem, vm => vm.IsBold = true)
        .Add(gotoItemBoundOccurrenceItem)
        .AddSeparator()
        .Add(deleteOccurrenceItem)
        .GetMenuItems();
    }
  }
}
