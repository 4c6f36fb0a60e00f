/*
 * Builds the context menu for the file panel, choosing among the add, link, replace and unlink
 * commands by whether the current perspective module is Docs.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Common.Files
{
	public class FilePanelViewModelContextMenuProvider
	{
		private readonly ICommandFactory commandFactory;
		private readonly IPerspectiveModule currentModule;

		public FilePanelViewModelContextMenuProvider(ICommandFactory commandFactory, IPerspectiveModule currentModule)
		{
			this.commandFactory = commandFactory;
			this.currentModule = currentModule;
		}

		public IList<ContextMenuItemViewModel> CreateFileContextMenuItems()
		{
			var menuItems = new List<ContextMenuItemViewModel>();

			// The Docs module adds files through AddFileAndLinkToCommand. Other modules use
			// AddGenericFileCommand, which resolves the target entity type from the focus.
			if (currentModule.ModuleType == ModuleType.Docs)
				menuItems.Add(CreateContextMenuItem(commandFactory.Create<AddFileAndLinkToCommand>()));
			else
				menuItems.Add(CreateContextMenuItem(commandFactory.Create<AddGenericFileCommand>()));

			menuItems.Add(CreateContextMenuItem(commandFactory.Create<DeleteFileCommand>()));

			// Linking to and unlinking from entities appear only outside the Docs module.
			if (currentModule.ModuleType != ModuleType.Docs)
			{
				menuItems.Add(CreateContextMenuItem(commandFactory.Create<LinkFilesToGenericCommand>()));
				menuItems.Add(CreateContextMenuItem(commandFactory.Create<UnlinkFilesCommand>()));
			}
			menuItems.Add(CreateContextMenuItem(commandFactory.Create<OpenFileCommand>()));
			menuItems.Add(CreateContextMenuItem(commandFactory.Create<DownloadFileCommand>()));
			// The replace entry is chosen by module type too: outside Docs it is
			// ReplaceFileWithContextCommand.
			if (currentModule.ModuleType != ModuleType.Docs)
				menuItems.Add(CreateContextMenuItem(commandFactory.Create<ReplaceFileWithContextCommand>()));
			else
				menuItems.Add(CreateContextMenuItem(commandFactory.Create<ReplaceFileCommand>()));
			menuItems.Add(CreateContextMenuItem(commandFactory.Create<OpenFileDialogCommand>()));
			return menuItems;
		}

		private ContextMenuItemViewModel CreateContextMenuItem(DesktopCommand command)
		{
			// The command's own title becomes the menu text, and its gesture text becomes the
			// shortcut hint.
			return new ContextMenuItemViewModel(command.Title, command)
			{
				InputGestureText = command.ContextMenuGestureText
			};
		}
	}
}
