/*
 * Supplies one menu item per equipment list category, ordered by Position, each bound to a command
 * that creates a finishes template occurrence for the configured equipment list type. The items
 * are built on the first GetMenuItems call and cached, and later calls reuse those same MenuItem
 * objects. Each command's CanExecuteChanged is forwarded as an IsEnabled change, so the parent
 * entry's enabled state follows the category commands.
 */
using System;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Desktop.Rooms.TemplateOccurrences
{
  public class FinishesEquipmentListCategoryProvider : MenuItemProviderBase
  {
    private readonly IItemCache itemsCache;
    private readonly Mediator scope;
    private readonly EquipmentListType equipmentListType;
    private readonly HasAtLeastLimitedEquipmentPermission equipmentPermission;
    private readonly Lazy<ICreateTemplateOccurrenceService> occurrenceService;
    private readonly Lazy<IAddOccurrenceDialogService> dialogService;
    private readonly Lazy<ITemplateOccurrencePersister> occurrencePersister;
    private List<MenuItem> menuItems;

    public FinishesEquipmentListCategoryProvider(
            IItemCache itemsCache,
      Mediator scope,
      EquipmentListType equipmentListType,
      HasAtLeastLimitedEquipmentPermission equipmentPermission,
      Lazy<ICreateTemplateOccurrenceService> occurrenceService,
      Lazy<IAddOccurrenceDialogService> dialogService,
      Lazy<ITemplateOccurrencePersister> occurrencePersister)
    {
      this.itemsCache = itemsCache;
      this.scope = scope;
      this.equipmentListType = equipmentListType;
      this.equipmentPermission = equipmentPermission;
      this.occurrenceService = occurrenceService;
      this.dialogService = dialogService;
      this.occurrencePersister = occurrencePersister;
    }

    public override bool CanBeVisible
      => true;

    /// <summary>
    /// Before the first GetMenuItems call no items exist, so this reports enabled. After that it is
    /// enabled only while at least one category command can execute with a null parameter, which
    /// means an empty category list yields disabled.
    /// </summary>
    public override bool IsEnabled
      => menuItems == null || menuItems.Any(i => i.Command.CanExecute(null));
    protected override IList<object> GetMenuItems()
    {
      if (menuItems == null)
      {
        menuItems = DoGetMenuItems();
      }

      // Copies the cached items into a new object list on each call, so callers cannot alter the
      // cache itself.
      return menuItems.ToList<object>();
    }

    private List<MenuItem> DoGetMenuItems()
    {
      var newItems = new List<MenuItem>();

      menuItems?.ForEach(m =>
      {
        m.Command.CanExecuteChanged -= CommandOnCanExecuteChanged;
      });

      // Menu order follows category Position, and the header is the category name.
      foreach (var cat in itemsCache.Items<EquipmentListCategory>().OrderBy(c => c.Position))
      {
        var menuItem = new MenuItem
        {
          Header = cat.Name,
          Command = new CreateFinishesTemplateOccurrenceCommand(scope, equipmentListType, cat, equipmentPermission, occurrenceService, dialogService, occurrencePersister)
        };

        // The subscription lets any single command's state change prompt a re-evaluation of
        // IsEnabled across all items.
        menuItem.Command.CanExecuteChanged += CommandOnCanExecuteChanged;
        newItems.Add(menuItem);
      }

      return newItems;
    }

    private void CommandOnCanExecuteChanged(object sender, System.EventArgs eventArgs)
    {
      RaiseIsEnabledChanged();
    }
  }
}
