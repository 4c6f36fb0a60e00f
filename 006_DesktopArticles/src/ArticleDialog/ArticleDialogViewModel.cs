/*
 * Drives the item edit dialog. Load points the dialog at one item, syncs the global and dialog
 * selections, and fills the property page and the specification. Save writes property changes
 * through the global mediator's Edit action and then saves the specification. Closing and stepping
 * to the next or previous item both pass through AskToSaveIfUnsavedChanges, and stepping runs
 * callback commands that the owner supplies through RegisterNextPrevCallbacks. Unload releases the
 * tabs, the global mediator handlers and the callback subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop.Articles.Commands;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Configuration;
using Desktop.Common.Events;
using Desktop.Common.Files;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.Logs.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Managers;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Desktop.Common.Specification.ViewModels;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Preferences;

namespace Desktop.Articles.ArticleDialog
{
    /// <summary>
    /// Edit dialog for one item (the twin of ProductDialogViewModel): its properties, specification,
    /// images and documents on the dialog's own mediator; saves them, shows the item's log and steps
    /// to neighbouring items through commands registered by the caller. With SetGlobalSelection the
    /// main selection follows the shown item.
    /// </summary>
    public class ArticleDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Main-window mediator: Load syncs its item selection, and its Edit action persists saved
        /// items.
        /// </summary>
        private readonly Mediator globalMediator;
        private readonly ISqlExecuter sqlExecuter;
        /// <summary>
        /// Mediator private to this dialog; Load always sets its item selection, whatever
        /// SelectionBehavior is.
        /// </summary>
        private readonly Mediator dialogMediator;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;

        private Article article;
        /// <summary>
        /// The owner's commands that actually move to the next or previous item; null until
        /// RegisterNextPrevCallbacks is called, and null again after Unload.
        /// </summary>
        private DelegateCommand callbackGoNextCommand;
        private DelegateCommand callBackGoPrevCommand;

        public ArticleDialogViewModel(
            [PerspectiveContext] Mediator globalMediator,
            ISqlExecuter sqlExecuter,
            IUser user,
            Mediator dialogMediator,
            IArticleLevelInheritedPropertiesManager propertiesManager,
            IMessageBoxService messageBoxService,
            IWindowCacheProvider windowCacheProvider,
            Func<IArticleFieldDataManager> articleFieldDataManager,
            Func<ImageTabViewModel> imageTabFactory,
            Func<DialogFilePanelViewModel> filePanelFactory,
            ICommandFactory cmdFactory,
            IUserPreferenceService preferenceService,
            IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory,
            DialogSelectionBehavior selectionBehavior = DialogSelectionBehavior.SetGlobalSelection)
        {
            this.globalMediator = globalMediator;
            this.sqlExecuter = sqlExecuter;
            this.dialogMediator = dialogMediator;
            this.messageBoxService = messageBoxService;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
            SelectionBehavior = selectionBehavior;

            Properties = new PropertyDialogViewModel(new ElementGroupBuilder());
            WindowCache = windowCacheProvider.ArticleTypeWindowCache;
            // The specification starts with an empty item list and is filled by Load.
            Specification = new ArticleSpecificationViewModel(globalMediator, user, new List<Article>(), propertiesManager, messageBoxService, articleFieldDataManager);
            Images = imageTabFactory();
            Documents = new DocumentTabViewModel(dialogMediator, filePanelFactory, cmdFactory, preferenceService,
                cmdFactory.Create<AddArticleFileCommand>(), cmdFactory.Create<LinkFilesToArticlesCommand>());

            // The log follows the main selection only when the dialog sets it.
            ShowLogCommand = selectionBehavior == DialogSelectionBehavior.SetGlobalSelection
                ? (ICommand)new ShowLogCommand(globalMediator)
                : new NonGlobalSelectionShowArticleLogCommand(dialogMediator);

            // Save is enabled only by CanSave (an item is loaded and the user has write rights);
            // unsaved changes are checked separately when closing or stepping.
            SaveCommand = new DelegateCommand(o => Save(), o => CanSave());
            CloseCommand = new DelegateCommand(Cancel);
            // Next and Prev are enabled only while a callback is registered and that callback can
            // itself execute; OnNextPrevCallbacksChanged re-runs these checks when the callbacks
            // change.
            GoNextCommand = new DelegateCommand(o => Step(callbackGoNextCommand), o => callbackGoNextCommand != null && callbackGoNextCommand.CanExecute(null));
            GoPrevCommand = new DelegateCommand(o => Step(callBackGoPrevCommand), o => callBackGoPrevCommand != null && callBackGoPrevCommand.CanExecute(null));
            SelectionChangedCommand = new DelegateCommand(TabSelectionChanged);
        }

        public DialogSelectionBehavior SelectionBehavior { get; }
        public DocumentTabViewModel Documents { get; private set; }
        public ImageTabViewModel Images { get; private set; }
        public PropertyDialogViewModel Properties { get; }
        public ArticleSpecificationViewModel Specification { get; }
        public WindowCache WindowCache { get; }
        public ICommand ShowLogCommand { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CloseCommand { get; }
        public DelegateCommand GoNextCommand { get; }
        public DelegateCommand GoPrevCommand { get; }
        public DelegateCommand SelectionChangedCommand { get; }

        public Article Article
        {
            get => article;
            private set
            {
                // An equal item is ignored, so no change notification is raised and the instance
                // already held is kept.
                if (Equals(article, value)) return;
                article = value;
                Notify(() => Article);
            }
        }

        /// <summary>
        /// Shows newArticle: makes it current, syncs the selections, rebuilds the property page
        /// from a new data provider, loads the specification for this single item, then refreshes
        /// the bindings and command states.
        /// </summary>
        public void Load(Article newArticle)
        {
            Article = newArticle;
            // The global selection is replaced only when it does not already contain the item, so
            // a multi-selection survives. Example: with selection {A, B}, Load(B) keeps {A, B},
            // while Load(C) makes it {C}.
            if (SelectionBehavior == DialogSelectionBehavior.SetGlobalSelection)
            {
                var selection = globalMediator.For<Article>().Selection.Get();
                if (selection == null || !selection.Contains(article))
                {
                    globalMediator.For<Article>().Selection.Set(article);
                }
            }

            dialogMediator.For<Article>().Selection.Set(newArticle);
            // The data provider uses this builder, bound to the dialog's executer, to reload the
            // item's attributes.
            var builder = DbItemBuilder<Article>.CreateInternal(DbItemMapperManager.GetInstance<Article>(), sqlExecuter);
            Properties.Load(new ArticlePropertyDialogDataProvider(article, displayablePropertiesProviderFactory.GetFor(article), builder), null);
            Specification.LoadArticles(new List<Article> { article });

            // Properties and Specification keep their instances, so the bindings are told
            // explicitly that their content changed.
            Notify(() => Properties);
            Notify(() => Specification);
            // Permissions and the next/prev callbacks may differ for the new item, so all three
            // commands re-evaluate.
            SaveCommand.RaiseCanExecuteChanged();
            GoNextCommand.RaiseCanExecuteChanged();
            GoPrevCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Undoes what Load and RegisterNextPrevCallbacks attached. Documents and Images are set to
        /// null, so a second Unload skips them.
        /// </summary>
        public void Unload()
        {
            Documents?.Unload();
            Documents = null;
            Images?.Unload();
            Images = null;
            Properties.Unload();
            // Drops any handlers this view model registered on the global mediator.
            globalMediator.RemoveAllHandlersFor(this);
            RegisterNextPrevCallbacks(null, null);
        }

        /// <summary>
        /// Replaces the owner's next/prev commands. The old pair's CanExecuteChanged handlers are
        /// removed, the new pair's are added, and the Next/Prev states refresh at once. Passing two
        /// nulls only detaches the old pair.
        /// </summary>
        public void RegisterNextPrevCallbacks(DelegateCommand nextCommand, DelegateCommand prevCommand)
        {
            if (callBackGoPrevCommand != null)
            {
                callbackGoNextCommand.CanExecuteChanged -= OnNextPrevCallbacksChanged;
                callBackGoPrevCommand.CanExecuteChanged -= OnNextPrevCallbacksChanged;
            }

            callbackGoNextCommand = nextCommand;
            callBackGoPrevCommand = prevCommand;
            if (callBackGoPrevCommand != null)
            {
                callBackGoPrevCommand.CanExecuteChanged += OnNextPrevCallbacksChanged;
                callbackGoNextCommand.CanExecuteChanged += OnNextPrevCallbacksChanged;
            }
            // Called directly once, so the buttons reflect the new callbacks without waiting for
            // the callbacks' next change.
            OnNextPrevCallbacksChanged(null, null);
        }

        private void TabSelectionChanged(object o)
        {
            // Only a tab control's own selection loads a tab (nested lists raise the event too).
            var tabControl = (o as SelectionChangedEventArgs)?.Source as TabControl;
            var tab = (tabControl?.SelectedItem as TabItem)?.DataContext as ICustomTabContent;
            if (tab == null) return;

            // Sets this dialog and the item type as the focus on the dialog mediator before the
            // tab loads its content.
            dialogMediator.Focus.Set(typeof(ArticleDialogViewModel), typeof(Article));
            tab.Load();
        }

        private void OnNextPrevCallbacksChanged(object sender, EventArgs eventArgs)
        {
            GoPrevCommand.RaiseCanExecuteChanged();
            GoNextCommand.RaiseCanExecuteChanged();
        }

        private void Cancel(object obj)
        {
            // Closing goes ahead unless the user cancels the save prompt; in that case
            // DialogResult is set to true.
            if (!AskToSaveIfUnsavedChanges()) return;
            DialogResult = true;
            Close();
        }

        private void Save()
        {
            // Property changes go first. After Properties.Save, the item is persisted through the
            // global Edit action only when the save actually modified it.
            if (Properties.CanSave())
            {
                Properties.Save(null);
                if (article.IsModified)
                {
                    globalMediator.For<Article>().Edit.Execute(new[] { article },
                        a => new DbItemPersisterBase<Article>(DbItemMapperManager.GetInstance<Article>(), sqlExecuter).Save(a));
                }
            }

            // The specification saves on its own, and never while it is read-only.
            if (!Specification.IsReadOnly && Specification.HasUnsavedChanges())
            {
                Specification.Save();
            }
        }

        // Write rights on the item (lower values are the stronger rights).
        private bool CanSave() => article != null && article.UserPermission <= PermissionLevel.Write;

        /// <summary>
        /// Properties.CanSave() serves here as the property page's test for changes, combined with
        /// the specification's own check.
        /// </summary>
        private bool HasUnsavedChanges() => Properties.CanSave() || Specification.HasUnsavedChanges();

        /// <summary>
        /// Runs the owner's next/prev command after the save prompt; a Cancel answer keeps the
        /// current item on screen.
        /// </summary>
        private void Step(DelegateCommand callback)
        {
            if (AskToSaveIfUnsavedChanges())
            {
                callback.Execute(null);
            }
        }

        /// <summary>
        /// False only when the user cancels; Yes saves first.
        /// </summary>
        private bool AskToSaveIfUnsavedChanges()
        {
            // Nothing has changed, so there is no prompt.
            if (!HasUnsavedChanges()) return true;

            var result = messageBoxService.YesNoCancel(Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"));
            if (result == MessageBoxResult.Cancel) return false;
            // No continues without saving and leaves the changes unsaved on the item.
            if (result == MessageBoxResult.Yes) Save();
            return true;
        }
    }
}
