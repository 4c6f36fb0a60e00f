/*
 * Builds the context menu items for a selection of firms and returns them as a list of view
 * models.
 */
namespace Desktop.Common.Firms.Providers
{
	using System.Collections.Generic;
    using Domain;
    using Frontend.Controls.WPF.ContextMenu;

    public interface IFirmListContextMenuItemsProvider
	{
		IList<ContextMenuItemViewModel> GetContextMenuItems(IList<Firm> selection);
	}
}
