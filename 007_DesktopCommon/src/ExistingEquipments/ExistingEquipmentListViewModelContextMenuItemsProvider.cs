/*
 * Produces the context menu entries for a selection of existing equipment. An open command and a
 * delete command are created from the command factory and turned into menu items by
 * ContextMenuItemsProvider, using the given selection and perspective module.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.MainViews;
using Domain;
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Common.ExistingEquipments
{
	public class ExistingEquipmentListViewModelContextMenuItemsProvider
	{
		private readonly IPerspectiveModule module;
		private readonly ICommandFactory cmdFactory;

		public ExistingEquipmentListViewModelContextMenuItemsProvider(IPerspectiveModule module, ICommandFactory cmdFactory)
		{
			this.module = module;
			this.cmdFactory = cmdFactory;
		}


		public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<ExistingEquipment> selection)
		{
			return new ContextMenuItemsProvider(selection, module)
				.Add(cmdFactory.Create<OpenExistingEquipmentDialogCommand>())
				.Add(cmdFactory.Create<DeleteExistingEquipmentCommand>())
				.GetMenuItems();
		}
	}
}
