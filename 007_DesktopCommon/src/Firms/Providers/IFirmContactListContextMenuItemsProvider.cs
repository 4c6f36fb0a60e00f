/*
 * Builds the context menu items for a selection of firm contacts and returns them as a list of
 * view models.
 */
namespace Desktop.Common.Firms.Providers
{
	using System.Collections.Generic;
    using Domain;
    using Frontend.Controls.WPF.ContextMenu;

    public interface IFirmContactListContextMenuItemsProvider
	{
		IList<ContextMenuItemViewModel> GetContextMenuItems(IList<FirmContact> selection);
	}
}
