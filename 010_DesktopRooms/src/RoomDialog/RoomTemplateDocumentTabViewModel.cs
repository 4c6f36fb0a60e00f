/*
 * Backs the documents tab of the room template dialog. It exposes a fixed set of toolbar buttons
 * for adding, deleting, linking, opening, downloading, unlinking, replacing and inspecting files
 * and for switching the list view, plus a file panel that Load creates. The buttons are built once
 * in the constructor on the shared mediator scope. Refresh makes every button re-evaluate whether
 * its command can run; it runs on Load and whenever the file selection changes, a room template is
 * edited or a file is deleted.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.RoomTemplates.Commands;
using Domain;
using Domain.Validations;
using FilePanelViewModel = Desktop.Common.Files.FilePanelViewModel;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomTemplateDocumentTabViewModel : PropertyChangedImpl, ICustomTabContent
    {
        /// <summary>
        /// A factory is kept rather than a panel, so each Load creates a fresh panel.
        /// </summary>
        private readonly Func<DialogFilePanelViewModel> dialogFilePanelViewModelFactory;
        private DialogFilePanelViewModel filePanel;

        public RoomTemplateDocumentTabViewModel(
            Mediator scope, 
            Func<DialogFilePanelViewModel> dialogFilePanelViewModelFactory,
            ICommandFactory cmdFactory,
            IUserPreferenceService preferenceService)
        {
            this.dialogFilePanelViewModelFactory = dialogFilePanelViewModelFactory;

            // Every button evaluates CanExecute on the main thread. All commands come from the
            // factory except the switch-view command, which is built here with a callback.
            this.Buttons = new List<IToolbarButtonViewModel>
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<AddRoomTemplateFileCommand>(), "AddIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFileCommand>(), "RemovePermanentlyIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<LinkFilesToRoomTemplatesCommand>(), "LinkIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileCommand>(), "DocumentIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<DownloadFileCommand>(), "DownIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<UnlinkFilesCommand>(), "UnlinkIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_UNLINK_FROM_FILE"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ReplaceFileWithContextCommand>(), "SwapIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_REPLACE_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileDialogCommand>(), "PropertiesIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_SHOW_DETAILS"
                },
                new ToolbarButtonViewModel(scope, new SwitchBetweenListAndIconsCommand(scope, preferenceService, () => this.FilePanel.SwitchListView()), "ShowIconsIcon", string.Empty, CanExecuteThread.MainThread)
                {
                    // The callback reads FilePanel when it runs, not when it is built, so it
                    // switches whichever panel the last Load created; before the first Load that
                    // property is null.
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
                }
            };

            // These subscriptions make the buttons recheck their availability after a selection
            // change, a room template edit or a file deletion.
            scope.For<FileWithContext>().Selection.Changed.After += l => this.Refresh();
            scope.For<RoomTemplate>().Edit.After += l => this.Refresh();
            scope.For<Domain.File>().Delete.After += l => this.Refresh();
        }

        public DialogFilePanelViewModel FilePanel
        {
            get
            {
                return this.filePanel;
            }

            // Compares by reference and raises the "FilePanel" notification only when a different
            // panel is set.
            private set
            {
                if (this.filePanel == value)
                {
                    return;
                }

                this.filePanel = value;
                this.Notify("FilePanel");
            }
        }

        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }

        public void Load()
        {
            // The order matters: the panel is assigned and announced to bindings, then loaded, and
            // Refresh runs last so the buttons are evaluated against the loaded panel.
            this.FilePanel = this.dialogFilePanelViewModelFactory();
            this.FilePanel.Load();
            this.Refresh();
        }

        public void Unload()
        {
            // The null-conditional call lets Unload run before any Load without failing.
            this.FilePanel?.Unload();
        }

        private void Refresh()
        {
            // Raises CanExecuteChanged on each button so the toolbar queries each command again.
            this.Buttons.ForEach(b => b.RaiseCanExecuteChanged());
        }
    }
}
