/*
 * Backs the room dialog's documents tab: a toolbar of file commands plus a file panel created
 * fresh from a factory on every Load. Most commands come from the command factory; the list/icon
 * switch instead toggles the current panel's view. File selection changes, room edits and file
 * deletions published through the mediator re-evaluate every button's CanExecute, as does each
 * Load. Unload only unloads the panel; the mediator subscriptions stay in place.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.PropertyChanged;
using File = Domain.File;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomDocumentTabViewModel : PropertyChangedImpl, ICustomTabContent
    {
        /// <summary>
        /// Called on each Load, so each load gets a new panel instance.
        /// </summary>
        private readonly Func<DialogFilePanelViewModel> dialogFilePanelViewModelFactory;
        private DialogFilePanelViewModel filePanel;

        public RoomDocumentTabViewModel(Mediator scope,
            Func<DialogFilePanelViewModel> dialogFilePanelViewModelFactory, ICommandFactory cmdFactory,
            IUserPreferenceService preferenceService)
        {
            this.dialogFilePanelViewModelFactory = dialogFilePanelViewModelFactory;
            
            // Buttons are created once; their order here is the order they appear in Buttons.
            Buttons = new List<IToolbarButtonViewModel>
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<AddRoomFileCommand>(), "AddIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteFileCommand>(), "RemovePermanentlyIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<LinkFilesToRoomsCommand>(), "LinkIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileCommand>(), "DocumentIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<DownloadFileCommand>(), "DownIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<UnlinkFilesCommand>(), "UnlinkIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_UNLINK_FROM_FILE"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ReplaceFileWithContextCommand>(), "SwapIcon")
                {
                    UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_REPLACE_DOCUMENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenFileDialogCommand>(), "PropertiesIcon")
                {
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_SHOW_DETAILS"
                },
                new ToolbarButtonViewModel(scope,
                    new SwitchBetweenListAndIconsCommand(scope, preferenceService, () => FilePanel.SwitchListView()), "ShowIconsIcon")
                {
                    // The switch command reads FilePanel when it runs, so it acts on whichever
                    // panel the latest Load created.
                    UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
                }
            };
            
            // These handlers keep button enablement in step with selection and data changes made
            // through the mediator; nothing here removes them.
            scope.For<FileWithContext>().Selection.Changed.After += l => Refresh();
            scope.For<Room>().Edit.After += l => Refresh();
            scope.For<File>().Delete.After += l => Refresh();
        }

        public DialogFilePanelViewModel FilePanel
        {
            get => filePanel;
            // SetProperty notifies bindings so views attached to FilePanel pick up the new
            // instance.
            private set => SetProperty(ref filePanel, value);
        }
        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }

        public void Load()
        {
            // Refresh runs last so the buttons are re-evaluated after the new panel has loaded.
            FilePanel = dialogFilePanelViewModelFactory();
            FilePanel.Load();

            Refresh();
        }

        public void Unload()
        {
            // Null-conditional because Unload may come before any Load.
            FilePanel?.Unload();
        }

        private void Refresh()
        {
            // Only re-queries CanExecute; no data is reloaded here.
            Buttons.ForEach(b => b.RaiseCanExecuteChanged());
        }
    }
}
