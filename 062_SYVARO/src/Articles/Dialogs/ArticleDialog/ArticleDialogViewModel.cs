/*
 * Drives the article dialog: the property editor, the specification view, the images and documents
 * tabs, saving, closing, reports and next/previous navigation. It keeps two mediators. The global
 * one must be Mediator.Instance and carries application-wide selection and Edit notifications. A
 * private dialog mediator goes to the tabs and the child-values command, so their selection stays
 * inside the dialog. Load sets the article that CanSave and Save read. Closing and navigation
 * first pass through AskToSaveIfUnsavedChanges, and next/previous only forward to commands the
 * host registers through RegisterNextPrevCallbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop.Common;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Domain.DynGui;
using Frontend.WPF.Services;
using SYVARO.Articles.Commands;
using SYVARO.MainWindow;
using SYVARO.Specification.ViewModels;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class ArticleDialogViewModel : ViewModelBase
    {
        private readonly Mediator globalMediator;
        /// <summary>
        /// Decides whether Load also puts the article into the global selection, and which log
        /// command ShowLogCommand holds.
        /// </summary>
        private readonly DialogSelectionBehavior selectionBehavior;

        /// <summary>
        /// The MediatorScope for meeting up internal messages.
        /// </summary>
        private readonly Mediator dialogMediator;

        private readonly ShowChildValuesCommand internalShowChildValuesCommand;

        private Article article;
        public DocumentTabViewModel Documents { get; private set; }
        public ImagesTabViewModel Images { get; private set; }
        public PropertyDialogViewModel Properties { get; }
        public ArticleSpecificationViewModel Specification { get; }
        public WindowCache WindowCache { get; }

        public ICommand ShowLogCommand { get; }

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CloseCommand { get; }
        public DelegateCommand GoNextCommand { get; }
        public DelegateCommand GoPrevCommand { get; }
        public DelegateCommand SelectionChangedCommand { get; }
        public DelegateCommand ShowChildValuesCommand { get; }
        /// <summary>
        /// Navigation commands supplied by the host; GoNextCommand and GoPrevCommand only wrap them
        /// and stay disabled while these are null.
        /// </summary>
        private DelegateCommand callbackGoNextCommand;
        private DelegateCommand callBackGoPrevCommand;

        public Article Article
        {
            get => article;
            set
            {
                // For the same instance the setter returns early, so bindings are not notified.
                // ShowLogCommand is notified as well, so bound controls re-query it for the new
                // article.
                if (article == value)
                    return;
                
                article = value;
                Notify(() => Article);
                Notify(() => ShowLogCommand);
            }
        }

        public IEnumerable<ReportViewModel> Reports
        {
            // Each read constructs a new ArticleReportManager, so that manager's per-instance
            // cache does not carry over between reads.
            get { return new ArticleReportManager().Reports; }
        }

        private string commandText;
        public string CommandText
        {
            get { return commandText; }
            set
            {
                commandText = value;
                Notify("CommandText");
            }
        }

        public ArticleDialogViewModel()
            : this(Mediator.Instance)
        {
        }

        public ArticleDialogViewModel(Mediator globalMediator, DialogSelectionBehavior selectionBehavior = DialogSelectionBehavior.SetGlobalSelection)
        {
            // Only the exact Mediator.Instance passes; any other mediator throws
            // ArgumentException, so the parameter cannot redirect global traffic.
            ThrowIfNotGivenGlobalMediator(globalMediator);

            this.globalMediator = globalMediator;
            this.selectionBehavior = selectionBehavior;
            // Created before the tabs and the child-values command below, which all receive it.
            dialogMediator = CreateArticleDialogMediator();

            Properties = new PropertyDialogViewModel(Messenger.Instance, new ElementGroupBuilder());
            Specification = new ArticleSpecificationViewModel(this.globalMediator, new List<Article>(), new MessageBoxService());

            Images = CreateImagesTab();
            Documents = CreateDocumentsTab();

            WindowCache = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData.ArticleTypeWindowCache;

            SaveCommand = new DelegateCommand(obj => Save(), o => CanSave());
            CloseCommand = new DelegateCommand(Cancel);

            GoNextCommand = new DelegateCommand(o => GoNext(), CanGoNext);
            GoPrevCommand = new DelegateCommand(o => GoPrev(), CanGoPrev);

            SelectionChangedCommand = new DelegateCommand(TabSelectionChanged);
            internalShowChildValuesCommand = new ShowChildValuesCommand(dialogMediator);
            // Order matters here. Pending specification edits are offered for saving first. The
            // internal command then runs against the dialog mediator, and the specification is
            // reloaded with whatever articles that mediator now has selected. CanExecute is raised
            // again so the bound control reflects the state after execution.
            ShowChildValuesCommand = new DelegateCommand(o =>
            {
                Specification.AskToSave();
                internalShowChildValuesCommand.Execute(o);
                ShowChildValuesCommand.RaiseCanExecuteChanged();
                Specification.LoadArticles(dialogMediator.For<Article>().Selection.Get());
            }, internalShowChildValuesCommand.CanExecute);

            if (this.selectionBehavior == DialogSelectionBehavior.SetGlobalSelection)
                ShowLogCommand = new ShowArticleLogCommand(this.globalMediator);
            else
                ShowLogCommand = new NonGlobalSelectionShowArticleLogCommand(this.globalMediator);
        }

        public void Load(Article newArticle)
        {
            Article = newArticle;

            // The global selection changes only when it is null or lacks this article, so an
            // article that is already part of a larger selection leaves that selection intact.
            if( this.selectionBehavior == DialogSelectionBehavior.SetGlobalSelection )
            {
                ReadOnlyCollection<Article> selectedArticles = this.globalMediator.For<Article>().Selection.Get();
                if(( selectedArticles == null ) || !selectedArticles.Contains( this.article ))
                {
                    globalMediator.For<Article>().Selection.Set( this.article );
                }
            }
            
            // The dialog mediator always follows the loaded article, whatever selectionBehavior
            // is.
            dialogMediator.For<Article>().Selection.Set(newArticle);

            Properties.Load(new ArticlePropertyDialogDataProvider(dialogMediator, article), null);
            this.Specification.LoadArticles(new List<Article> { this.article });
            Notify(() => Properties);
            Notify(() => this.Specification);
            // CanSave reads the new article's UserPermission, so the save command is re-evaluated.
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Releases both tabs and detaches this instance from the global mediator and from the
        /// callback commands. Documents and Images are null afterwards, so this must run at most
        /// once.
        /// </summary>
        public void Unload()
        {
            Documents.Unload();
            Documents = null;
            Images.Unload();
            Images = null;

            globalMediator.RemoveAllHandlersFor(this);

            // Both callbacks are assigned together in RegisterNextPrevCallbacks, so a non-null
            // previous command means handlers are attached.
            if (callBackGoPrevCommand != null)
            {
                callbackGoNextCommand.CanExecuteChanged -= OnNextPrevCallbacksChanged;
                callBackGoPrevCommand.CanExecuteChanged -= OnNextPrevCallbacksChanged;
            }
        }

        /// <summary>
        /// Replaces any earlier callbacks, first removing handlers from the old commands so they no
        /// longer refresh this view model. Both arguments must be non-null, since a handler is
        /// attached to each.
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

            callBackGoPrevCommand.CanExecuteChanged += OnNextPrevCallbacksChanged;
            callbackGoNextCommand.CanExecuteChanged += OnNextPrevCallbacksChanged;
            // Refreshes GoNext and GoPrev right away, because the new commands may already differ
            // in CanExecute from the old ones.
            OnNextPrevCallbacksChanged(null, null);
        }

        /// <summary>
        /// Creates an internal mediator for all internal communication in the ArticleDialog.
        /// </summary>
        private static Mediator CreateArticleDialogMediator()
        {
            var mediator = new Mediator();
            mediator.Focus.Set<SYVARO.Articles.ViewModels.ArticleListViewModel, Article>();

            // ViewModelMappings is static, so only the first dialog mediator created fills it from
            // ViewModelMapper, and all later ones share that value.
            if (Mediator.ViewModelMappings == null)
                Mediator.ViewModelMappings = ViewModelMapper.ViewModelMappings;

            return mediator;
        }

        /// <summary>
        /// Checks whether given mediator is the instance of global mediator.
        /// </summary>
        private static void ThrowIfNotGivenGlobalMediator(Mediator mediator)
        {
            if (mediator != Mediator.Instance)
                throw new ArgumentException();
        }

        private DocumentTabViewModel CreateDocumentsTab()
        {
            return new DocumentTabViewModel(dialogMediator,
                                            Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser,
                                            new Torvoza.Galtenix.Classes.FileServicePreferences(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance),
                                            new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.ShowExeption),
                                            Infrastructure.Framework.Configuration.Configure.Instance.Container.Get<Domain.Services.Files.IFileClassificationService>());
        }

        private ImagesTabViewModel CreateImagesTab()
        {
            return new ImagesTabViewModel(dialogMediator, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser);
        }

        /// <summary>
        /// SelectionChanged also bubbles up from lists and combo boxes inside the tabs, so the
        /// handler acts only when the source is a TabControl. The selected tab's content is then
        /// loaded, if it implements ICustomTabContent, each time its tab is selected.
        /// </summary>
        private void TabSelectionChanged(object o)
        {
            var args = o as SelectionChangedEventArgs;
            if (args == null)
                return;

            var tabControl = args.Source as TabControl;
            if (tabControl == null)
                return;

            var tabItem = (TabItem) tabControl.SelectedItem;
            var tab = tabItem.DataContext as ICustomTabContent;
            tab?.Load();
        }

        private void OnNextPrevCallbacksChanged(object sender, EventArgs eventArgs)
        {
            GoPrevCommand.RaiseCanExecuteChanged();
            GoNextCommand.RaiseCanExecuteChanged();
        }

        private void Cancel(object obj)
        {
            // Choosing Cancel in the prompt keeps the dialog open. Yes saves first and No discards
            // the changes; both then close the dialog with DialogResult true.
            if (!AskToSaveIfUnsavedChanges())
                return;

            DialogResult = true;
            Close();
        }

        private void Save()
        {
            // Property edits are written only when Properties.CanSave is true. The global Edit
            // event fires only if the article was modified and DbItemPersister reports success.
            if (Properties.CanSave())
            {
                Properties.Save(null);
                if (article.IsModified && new Torvoza.Galtenix.ORM.Persistence.DbItemPersister<Article>().Save(article))
                    globalMediator.For<Article>().Edit.Fire(new[] { article });
            }

            // The specification is saved separately, whether or not the property save ran, when it
            // is editable and has changes.
            if (!Specification.IsReadOnly)
            {
                if (Specification.HasUnsavedChanges())
                {
                    Specification.Save();
                }
            }

            ShowChildValuesCommand.RaiseCanExecuteChanged();
        }

        private bool CanSave()
        {
            // UserPermission is compared as an integer, and values up to 1 enable saving.
            return (int) article.UserPermission <= 1;
        }

        private bool HasUsavedChanges()
        {
            // Properties.CanSave serves as the signal that property edits are pending; either that
            // or unsaved specification changes counts.
            return Properties != null && Specification != null && (Properties.CanSave() || Specification.HasUnsavedChanges());
        }

        private bool CanGoNext(object obj)
        {
            return callbackGoNextCommand != null && callbackGoNextCommand.CanExecute(null);
        }

        private bool CanGoPrev(object obj)
        {
            return callBackGoPrevCommand != null && callBackGoPrevCommand.CanExecute(null);
        }

        private void GoNext()
        {
            if (!AskToSaveIfUnsavedChanges())
                return;

            callbackGoNextCommand.Execute(null);
        }

        private bool AskToSaveIfUnsavedChanges()
        {
            // Returns false only when the user picks Cancel; Yes saves before continuing, and any
            // other answer continues without saving.
            if (HasUsavedChanges())
            {
                MessageBoxResult result = AskFor(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"));
                if (result == MessageBoxResult.Cancel)
                    return false;

                if (result == MessageBoxResult.Yes)
                    Save();
            }

            return true;
        }

        private void GoPrev()
        {
            if (!AskToSaveIfUnsavedChanges())
                return;

            callBackGoPrevCommand.Execute(null);
        }
    }
}
