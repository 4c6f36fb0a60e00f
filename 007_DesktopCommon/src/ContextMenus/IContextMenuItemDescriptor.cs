/*
 * Internal contract that pairs a visibility flag with creating a context menu item view model.
 */
namespace Desktop.Common.ContextMenus
{
    using Frontend.Controls.WPF.ContextMenu;

    internal interface IContextMenuItemDescriptor
	{
		bool ShouldShow { get; }
		ContextMenuItemViewModel CreateMenuItemViewModel();
	}
}
