/*
 * Backs the documents tab of the article dialog, which holds a toolbar of eight file commands and
 * a file panel. All of them are bound to one dialog-scoped mediator, and that mediator must not be
 * the global one. The constructor builds the buttons and subscribes to the scope's file-selection,
 * article-edit and file-delete events. Each of those events, and Load, calls Refresh so every
 * button re-evaluates CanExecute. Load creates and loads the file panel, and it must run before
 * the list/icon switch button is clicked, because that button's action calls into FilePanel.
 * Unload tears the panel down if Load has created one.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.MVVM.Multithreading;
using SYVARO.Files.Commands;
using SYVARO.Files.Model;
using SYVARO.Files.ViewModels;
using SYVARO.Files.ViewModels.Dialog;
using Infrastructure.Framework.Configuration;
using IUser = Domain.IUser;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class DocumentTabViewModel : PropertyChangedImpl, ICustomTabContent
    {
        /// <summary>
        ///     Scope for this view model only
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// Null until Load runs, which is why Unload checks it first.
        /// </summary>
        private DialogFilePanelViewModel filePanel;

        public DocumentTabViewModel(
            Mediator scope,
            IUser currentUser,
            IFileServicePreferences preferences,
            ISqlExecuter executer,
            IFileClassificationService fileClassificationService)
        {
            this.scope = scope;

            #region garant single article in scope
            // Throws ArgumentException when handed the global Mediator.Instance, so the commands
            // below and the event subscriptions at the end of the constructor all run on a
            // mediator separate from the global one.
            ThrowIfGivenGlobalMediator(scope);
            #endregion

            // For updating the button canExecute states
            var buttons = new List<IToolbarButtonViewModel>();

            // Every command receives the same scope, so the selection and events each one acts on
            // belong to this dialog's mediator.
            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new AddArticleFileCommand(this.scope, preferences, executer, ProjectBase.CurrentInstance)
            {
                Multiselect = true
            }, "file", "FileAdd32")
            {
                ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT"
            });

            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new DeleteFileCommand(this.scope, currentUser, preferences, executer), "file", "FileDelete32")
            {
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
            });

            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new LinkFilesToArticlesCommand(this.scope, preferences, fileClassificationService, "LANG_LINK_TO_TYPE"), "file", "FileLink60")
            {
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT"
            });

            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new OpenFileCommand(this.scope, currentUser, preferences), "file", "FileOpen32")
            {
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
            });

            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new DownloadFileCommand(this.scope, currentUser, preferences), "file", "FileDownload32")
            {
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
            });

            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new UnlinkFilesCommand(this.scope, currentUser, preferences), "file", "FileUnlink")
            {
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_UNLINK_FROM_FILE"
            });

            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new OpenFileDialogCommand(this.scope, currentUser, preferences, executer, ProjectBase.CurrentInstance), "file", "FileOpen32")
            {
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_SHOW_DETAILS"
            });

            // The action is a lambda that reads FilePanel when the button is clicked, not when it
            // is built, so it reaches the panel created by the latest Load; before any Load,
            // FilePanel is still null.
            buttons.Add(
            new ToolbarButtonViewModel(this.scope, new SwitchBetweenListAndIconsCommand(this.scope, () => this.FilePanel.SwitchListView()), "common", "WindowList260")
            {
                UseLargeIcon = false,
                ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
            });

            // Buttons is assigned only here, so Refresh always walks these eight entries.
            this.Buttons = buttons;

            // Use Article.File.Selection.Changed to catch document opening and update affected buttons
            this.scope.For<FileWithContext>().Selection.Changed.After += l => this.Refresh();

            // fires on before opening article
            this.scope.For<Domain.Article>().Edit.After += l => this.Refresh();

            // When a document is deleted update affected buttons
            this.scope.For<Domain.File>().Delete.After += l => this.Refresh();
        }

        public DialogFilePanelViewModel FilePanel
        {
            get { return this.filePanel; }
            private set
            {
                // Notify fires only when the reference changes; each Load builds a new panel, so
                // every Load raises it.
                if (this.filePanel != value)
                {
                    this.filePanel = value;
                    this.Notify("FilePanel");
                }
            }
        }

        public IEnumerable<IToolbarButtonViewModel> Buttons { get; private set; }

        public void Load()
        {
            // Services are resolved from the container at Load time rather than taken from the
            // constructor. The panel also gets its own FileServicePreferences and a SqlExecuter
            // built with ErrorHandling.MESSAGEBOX.
            this.FilePanel = new DialogFilePanelViewModel(
                this.scope,
                () => Desktop.Common.Perspective.PerspectiveTypes.Article,
                Configure.Instance.Container.Get<IFileCreator>(),
                Configure.Instance.Container.Get<IUncategorizedFilesService>(),
                ProjectBase.CurrentInstance.CurrentUser,
                Configure.Instance.Container.Get<IArticleFileService>(),
                Configure.Instance.Container.Get<IFileClassificationService>(),
                Configure.Instance.Container.Get<ISystemFileService>(),
                Configure.Instance.Container.Get<IOccurrenceFileService>(),
                Configure.Instance.Container.Get<IProductFileService>(),
                new FileServicePreferences(ProjectBase.CurrentInstance),
                new SqlExecuter(ErrorHandling.MESSAGEBOX),
                ProjectBase.CurrentInstance,
                new AsyncController());
            this.FilePanel.Load();

            // Runs after the panel has loaded so every toolbar button re-evaluates CanExecute
            // against the new panel.
            this.Refresh();
        }

        public void Unload()
        {
            // Guards the case where Unload is called before any Load, when FilePanel is still
            // null.
            if (this.FilePanel != null)
            {
                this.FilePanel.Unload();
            }
        }

        private static void ThrowIfGivenGlobalMediator(Mediator dialogMediator)
        {
            // This is a reference comparison, so any Mediator instance other than the global
            // singleton passes.
            if (dialogMediator == Mediator.Instance)
            {
                throw new ArgumentException();
            }
        }

        private void Refresh()
        {
            // Raises CanExecuteChanged on each button so bound controls re-query whether they are
            // enabled; the three event handlers in the constructor call this on every file
            // selection change, article edit and file delete.
            this.Buttons.ForEach(b => b.RaiseCanExecuteChanged());
        }
    }
}
