/*
 * Supplies a toolbar menu with one entry per equipment list category, ordered by Position. Each
 * entry is bound to a CreateFinishesOccurrenceCommand built from the same injected dependencies.
 * Entries are built on the first GetMenuItems call and cached in menuItems. The provider listens
 * to every command's CanExecuteChanged and forwards it as RaiseIsEnabledChanged, so the toolbar
 * re-reads IsEnabled whenever a category command changes state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Occurrences {
	public class FinishesEquipmentListCategoryProvider : MenuItemProviderBase {
		private readonly IItemCache itemsCache;
		private readonly Mediator scope;
		private readonly EquipmentListType equipmentListType;
		private readonly HasAtLeastLimitedEquipmentPermission equipmentPermission;
		/// <summary>
		/// The Lazy wrappers are passed on to each command unread, so building the menu does not
		/// itself resolve these services.
		/// </summary>
		private readonly System.Lazy<ICreateOccurrenceService> occurrenceService;
		private readonly System.Lazy<IAddOccurrenceDialogService> dialogService;
		private readonly System.Lazy<IOccurrencePersister> occurrencePersister;
		private readonly IRoomEquipmentTypeCache cache;
		/// <summary>
		/// This stays null until the first GetMenuItems call and is never replaced afterwards.
		/// </summary>
		private List<MenuItem> menuItems;

		public FinishesEquipmentListCategoryProvider(
				IItemCache itemsCache, Mediator scope, EquipmentListType equipmentListType,
				HasAtLeastLimitedEquipmentPermission equipmentPermission,
				System.Lazy<ICreateOccurrenceService> occurrenceService,
				System.Lazy<IAddOccurrenceDialogService> dialogService,
				System.Lazy<IOccurrencePersister> occurrencePersister,
				IRoomEquipmentTypeCache cache) {
			this.itemsCache = itemsCache;
			this.scope = scope;
			this.equipmentListType = equipmentListType;
			this.equipmentPermission = equipmentPermission;
			this.occurrenceService = occurrenceService;
			this.dialogService = dialogService;
			this.occurrencePersister = occurrencePersister;
			this.cache = cache;
		}

		public override bool CanBeVisible => true;
		/// <summary>
		/// Before the menu is built, this reports enabled. Afterwards, it is true only if at least
		/// one category command can execute, so an empty category list yields false.
		/// </summary>
		public override bool IsEnabled => menuItems?.Any(i => i.Command.CanExecute(null)) ?? true;

		protected override IList<object> GetMenuItems() {
			// Categories are read once, so categories added to the cache later do not appear.
			if (menuItems == null) menuItems = DoGetMenuItems();
			// A fresh list is returned each time, so callers cannot change the cached list,
			// although they share the same MenuItem objects.
			return menuItems.ToList<object>();
		}

		private List<MenuItem> DoGetMenuItems() {
			var result = new List<MenuItem>();
			// Detaches the handlers of previously built items so that discarded commands stop
			// raising IsEnabledChanged. When called from GetMenuItems, menuItems is still null
			// here.
			menuItems?.ForEach(i => { i.Command.CanExecuteChanged -= CommandOnCanExecuteChanged; });
			foreach (var category in itemsCache.Items<EquipmentListCategory>().OrderBy(c => c.Position)) {
				var menuItem = new MenuItem {
					Header = category.Name,
					Command = new CreateFinishesOccurrenceCommand(scope, equipmentListType, category, equipmentPermission,
						occurrenceService, dialogService, occurrencePersister, cache)
				};
				// Without this subscription, IsEnabled would go stale when a command's CanExecute
				// changes.
				menuItem.Command.CanExecuteChanged += CommandOnCanExecuteChanged;
				result.Add(menuItem);
			}
			return result;
		}

		private void CommandOnCanExecuteChanged(object sender, System.EventArgs eventArgs) {
			RaiseIsEnabledChanged();
		}
	}
}
