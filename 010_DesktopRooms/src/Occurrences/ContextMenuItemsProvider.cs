/*
 * Builds the right-click menu entries for a selection of occurrences in the rooms view. The
 * selection is copied into a list once and passed with the perspective module to the shared
 * context menu provider. Commands from the command factory and several prebuilt view models are
 * then added to it: existing-equipment, swap-article and move-to submenus, and a separator. Some
 * entries depend on the selection or on an external program connection. The result is whatever the
 * shared provider's GetMenuItems produces from these additions.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.ContextMenus;
using Desktop.Common.ExistingEquipments;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Occurrences.Providers;
using Desktop.Rooms.Commands;
using Domain;
using Domain.Services.ExistingEquipments;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Occurrences {
	public class ContextMenuItemsProvider {
		private readonly IPerspectiveModule perspectiveModule;
		private readonly SwapArticleMenuItemProvider swapMenuItemProvider;
		private readonly Desktop.Common.Commands.ICommandFactory cmdFactory;
		private readonly IMoveOccurrencesToEqListCommandFactory moveMoveOccurrencesToCommandFactory;
		private readonly IExistingEquipmentService existingEquipmentService;
		private readonly Mediator scope;

		public ContextMenuItemsProvider(
				IPerspectiveModule perspectiveModule,
				SwapArticleMenuItemProvider swapMenuItemProvider,
				Desktop.Common.Commands.ICommandFactory cmdFactory,
				IMoveOccurrencesToEqListCommandFactory moveMoveOccurrencesToCommandFactory,
				IExistingEquipmentService existingEquipmentService,
				Mediator scope) {
			this.perspectiveModule = perspectiveModule;
			this.cmdFactory = cmdFactory;
			this.moveMoveOccurrencesToCommandFactory = moveMoveOccurrencesToCommandFactory;
			this.existingEquipmentService = existingEquipmentService;
			this.scope = scope;
			this.swapMenuItemProvider = swapMenuItemProvider;
		}

		public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Occurrence> selection) {
			// Materialising once means the Any/All checks below and the shared provider all see
			// the same snapshot, and the source sequence is enumerated only once.
			var occurrences = selection.ToList();
			var contextMenuProvider = new Desktop.Common.ContextMenus.ContextMenuItemsProvider(occurrences, perspectiveModule);
			// The callback flags the open-article entry as bold.
			contextMenuProvider.Add(cmdFactory.Create<OpenArticleForOccurrenceCommand>(), vm => vm.IsBold = true);
			// The Any guard matters because All returns true on an empty list, so an empty
			// selection would otherwise get the open-product entry.
			if (occurrences.Any()) {
				// Every selected occurrence needs a positive product id. For example, ids 5 and 7
				// add the entry, but 5 and null do not.
				if (occurrences.All(o => o.ProductId.HasValue && o.ProductId.Value > 0)) {
					contextMenuProvider.Add(cmdFactory.Create<OpenProductForOccurrenceCommand>());
				}
			}
			var createCommand = cmdFactory.Create<CreateExistingEquipmentCommand>();
			var connectToCommand = cmdFactory.Create<ConnectToExistingEquipmentCommand>();
			// The create and connect commands become the children of the existing-equipment item,
			// each labelled with its command's Title.
			var existingSubVms = new[] {
				new ContextMenuItemViewModel(createCommand.Title, createCommand), new ContextMenuItemViewModel(connectToCommand.Title, connectToCommand)
			};
			// The final argument hands each command back unchanged.
			var existingEqVm = new ExistingEquipmentContextMenuItemViewModel(
				scope, cmdFactory, existingSubVms, existingEquipmentService, iCommand => iCommand);
			contextMenuProvider.AddExistingViewModel(existingEqVm);
			contextMenuProvider.AddExistingViewModel(new ContextMenuItemViewModel());
			contextMenuProvider.Add(cmdFactory.Create<GotoItemFromOccurrenceCommand>());
			contextMenuProvider.Add(cmdFactory.Create<SplitOccurrenceCommand>());
			// The swap submenu is rebuilt on every call, so it reflects the swap provider's state
			// at the moment the menu opens.
			contextMenuProvider.AddExistingViewModel(CreateSwapArticleSubMenuCommand());
			contextMenuProvider.Add(cmdFactory.Create<MoveOccurrencesInSameRoomToRoomCommand>());
			contextMenuProvider.AddExistingViewModel(new MoveOccurrenceToContextMenuViewModel(moveMoveOccurrencesToCommandFactory));
			contextMenuProvider.AddSeparator();
			contextMenuProvider.Add(cmdFactory.Create<DeleteOccurrenceCommand>());
			var showInArchiCADCommand = cmdFactory.Create<ShowOccurrenceInArchiCADCommand>();
			// The connection state is read when the menu is built. The CAD entries are left out
			// entirely rather than shown disabled.
			if (showInArchiCADCommand.IsConnectedToArchiCAD) contextMenuProvider.Add(showInArchiCADCommand);
			var showInRevitCommand = cmdFactory.Create<ShowOccurrenceInRevitCommand>();
			if (showInRevitCommand.IsConnectedToRevit) contextMenuProvider.Add(showInRevitCommand);
			return contextMenuProvider.GetMenuItems();
		}

		/// <summary>
		/// Builds the switch-article item, which has no command of its own. When the swap provider
		/// is disabled, the item is disabled and has no children. When the provider is enabled but
		/// has no items, the item stays enabled and SubMenuItems is left unset. Otherwise the
		/// provider's items are copied into a new ObservableCollection.
		/// </summary>
		private ContextMenuItemViewModel CreateSwapArticleSubMenuCommand() {
			var vm = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_SWITCH_ARTICLE"), null);
			if (swapMenuItemProvider.IsEnabled) {
				var menuItems = swapMenuItemProvider.MenuItems;
				if (menuItems.Count > 0) {
					vm.SubMenuItems = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>();
					foreach (ContextMenuItemViewModel menuItem in menuItems) vm.SubMenuItems.Add(menuItem);
				}
			} else {
				vm.IsEnabled = false;
			}
			return vm;
		}
	}
}
