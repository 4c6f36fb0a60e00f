/*
 * Builds a fixed toolbar once in the constructor and a new file panel on every Load. It keeps the
 * buttons' enabled states current by asking each to re-check whenever the scope reports a change
 * of file selection or a deletion of files. The add and link commands are injected, so the same
 * tab serves different entity kinds, while the other commands come from the command factory.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;
using Infrastructure.Preferences;
using File = Domain.File;

namespace Desktop.Articles
{
    /// <summary>
    /// The documents tab of the item and product dialogs (007's DocumentTabView): the dialog's file
    /// panel with a toolbar - add and link (the entity's own file commands, given by the dialog),
    /// delete, open, download, unlink, details and list/icons switch - refreshed on file selection
    /// and delete.
    /// </summary>
    public class DocumentTabViewModel : PropertyChangedImpl, ICustomTabContent
    {
        private readonly Func<DialogFilePanelViewModel> filePanelFactory;
        /// <summary>
        /// Replaced on each Load through SetProperty in the setter, so views bound to FilePanel are
        /// told of the new panel.
        /// </summary>
        private DialogFilePanelViewModel filePanel;

        public DocumentTabViewModel(Mediator scope, Func<DialogFilePanelViewModel> filePanelFactory, ICommandFactory cmdFactory,
            IUserPreferenceService preferenceService, IDesktopCommand addFileCommand, IDesktopCommand linkFilesCommand)
        {
            this.filePanelFactory = filePanelFactory;

            Buttons = new List<IToolbarButtonViewModel>
            {
                new ToolbarButtonViewModel(scope, addFileCommand, "AddIcon") { UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT" },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFileCommand>(), "RemovePermanentlyIcon") { UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT" },
                new ToolbarButtonViewModel(scope, linkFilesCommand, "LinkIcon") { UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT" },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileCommand>(), "DocumentIcon") { UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT" },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<DownloadFileCommand>(), "DownIcon") { UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS" },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<UnlinkFilesCommand>(), "UnlinkIcon") { UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_UNLINK_FROM_FILE" },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileDialogCommand>(), "PropertiesIcon") { UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_SHOW_DETAILS" },
                new ToolbarButtonViewModel(scope, new SwitchBetweenListAndIconsCommand(scope, preferenceService, () => FilePanel.SwitchListView()), "ShowIconsIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
                }
            };

            // Each event, whatever list it carries, makes every button re-check its enabled state.
            scope.For<FileWithContext>().Selection.Changed.After += l => Refresh();
            scope.For<File>().Delete.After += l => Refresh();
        }

        public DialogFilePanelViewModel FilePanel
        {
            get => filePanel;
            private set => SetProperty(ref filePanel, value);
        }

        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }

        public void Load()
        {
            // A new panel on each load: reselecting the tab shows the entity's current files.
            FilePanel = filePanelFactory();
            FilePanel.Load();
            // Buttons re-check right after the new panel loads, before any selection event
            // arrives.
            Refresh();
        }

        public void Unload()
        {
            // The null check covers Unload being called before any Load.
            FilePanel?.Unload();
        }

        private void Refresh()
        {
            // Only enabled states change here; the button list itself stays fixed.
            Buttons.ForEach(b => b.RaiseCanExecuteChanged());
        }
    }
}
