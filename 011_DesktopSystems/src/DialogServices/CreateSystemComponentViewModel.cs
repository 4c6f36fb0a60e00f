namespace Desktop.Systems.DialogServices
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using Desktop.Common.Dialogs.Articles;
    using Desktop.Common.Property;

    using Domain;
    using Domain.Services.Systems;

    using Frontend.Infrastructure;
    using Frontend.Infrastructure.Commands;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Property;
    using Frontend.WPF.ViewModel;

    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using IItemCache = Domain.Services.IItemCache;

    /// <summary>   View model for the create system component view.
    ///             This view model is registered as view first, hence the name of
    ///             resources must match the view model type name without ViewModel, i.e.
    ///             you can call it CreateSystemComponent in resources.
    /// </summary>
    ///
    /// <seealso cref="ViewFirstDialogViewModelBase" />
    ///
    /// <seealso cref="CreateSystemComponentView" />
    internal class CreateSystemComponentViewModel : ViewFirstDialogViewModelBase
    {
        #region FIELDS

        private readonly Mediator scope;
        private readonly ISqlExecuterWithParams executer;
        private readonly ISystemComponentService systemComponentService;
        private readonly IInjectionFactory<ISystemComponentDialogDataProvider> dataProviderFactory;
        private readonly IArticleLevelSelectionDialogService articleLevelSelectionDialogService;
        private readonly IInjectionFactory<IPropertyDialogViewModel> propertyViewModelFactory;
        private readonly IItemCache itemCache;
        private IPropertyDialogViewModel propertyViewModel;
        private Article selectedArticle;
        private Occurrence newOccurrence;
        private IArticlePersister articlePersister;
        private string title;
        #endregion FIELDS

        #region CTOR

        /// <summary>   Initializes a new instance of the CreateSystemComponentViewModel class. </summary>
        /// <param name="scope">                            Mediator used to track changes. </param>
        /// <param name="executer">                         SQL executer. </param>
        /// <param name="systemComponentService">           System component service used save the new system component. </param>
        /// <param name="dataProviderFactory">              Factory to create instances of the property dialog data provider. </param>
        /// <param name="articleLevelSelectionDialogService">   SelectionDialogService used to select ArticleLevel when the suggested article has no level. </param>
        /// <param name="propertyViewModelFactory">         Factory to create the underlying property view model. </param>
        /// <param name="itemCache">                        Cache containing the datamodel. </param>
        public CreateSystemComponentViewModel(Mediator scope, ISqlExecuterWithParams executer, ISystemComponentService systemComponentService, IInjectionFactory<ISystemComponentDialogDataProvider> dataProviderFactory, IArticleLevelSelectionDialogService articleLevelSelectionDialogService,
               IInjectionFactory<IPropertyDialogViewModel> propertyViewModelFactory, IItemCache itemCache)
        {
            this.scope = scope;
            this.executer = executer;
            this.systemComponentService = systemComponentService;
            this.dataProviderFactory = dataProviderFactory;
            this.articleLevelSelectionDialogService = articleLevelSelectionDialogService;
            this.propertyViewModelFactory = propertyViewModelFactory;
            this.itemCache = itemCache;
            Articles = new ObservableCollection<Article>();
            OkCommand = new DelegateCommand(Save, o => CanSave());
            CancelCommand = new DelegateCommand(o => this.Close());
        }

        #endregion CTOR

        #region PROPERTIES

        /// <summary>   Gets or sets the title. </summary>
        /// <value> The title. </value>
        public string Title
        {
            get { return title; }
            set { title = value; Notify("Title"); }
        }

        /// <summary>   Gets the list of selectable articles. </summary>
        /// <value> The articles. </value>
        public ObservableCollection<Article> Articles { get; }

        /// <summary>   Gets or sets the selected article. </summary>
        /// <value> The selected article. </value>
        public Article SelectedArticle
        {
            get { return selectedArticle; }
            set
            {
                selectedArticle = value;
                Notify("SelectedArticle");
                // Both helpers read the property view model, so an article may only be selected
                // after Load has assigned PropertyViewModel. Load does this as its last step.
                this.CalculateRunningNo(value);
                UpdateDefaultResponsibility();
                // The OK command also depends on the selected article through Save, so its state
                // is re-evaluated on every selection.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>   Gets the property view model. </summary>
        /// <value> The property view model. </value>
        public IPropertyDialogViewModel PropertyViewModel
        {
            get { return propertyViewModel; }
            private set
            {
                propertyViewModel = value;
                Notify("PropertyViewModel");
            }
        }

        /// <summary>   Gets the ok command. </summary>
        /// <value> The ok command. </value>
        public DelegateCommand OkCommand { get; }

        /// <summary>   Gets the cancel command. </summary>
        /// <value> The cancel command. </value>
        public ICommand CancelCommand { get; }
        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Prepares the dialog for one unsaved occurrence. All arguments must be non-null, and
        /// articleOptions must not contain null entries, or this throws before any state changes.
        /// The property view model is built here, so it has to exist before the initial selection
        /// further down triggers the running-number and responsibility updates.
        /// </summary>
        internal void Load(Occurrence unsavedOccurrence, IList<Article> articleOptions, IArticlePersister articlePersister)
        {
            unsavedOccurrence.ThrowIfNull(nameof(unsavedOccurrence));
            articleOptions.ThrowIfNull(nameof(articleOptions));
            articleOptions.ThrowIfAnyNulls(nameof(articleOptions));
            articlePersister.ThrowIfNull(nameof(articlePersister));

            this.newOccurrence = unsavedOccurrence;
            this.articlePersister = articlePersister;
            this.Articles.AddRangeUnique(articleOptions);

            ISystemComponentDialogDataProvider dataProvider = this.dataProviderFactory.Create();
            dataProvider.LoadItem(unsavedOccurrence);

            IPropertyDialogViewModel propertyViewModel = this.propertyViewModelFactory.Create();
            propertyViewModel.Load(dataProvider, null);
            this.PropertyViewModel = propertyViewModel;
            // Relays the inner OK command's availability to this dialog's OK button. The handler
            // is detached again in UnsubscribeFromEvents.
            this.propertyViewModel.OkCommand.CanExecuteChanged += this.RefreshCanSave;

            //Initialize the selection
            if (articleOptions.Any())
            {
                //Take the first persisted option as initial item selection
                Article firstExisting = articleOptions.FirstOrDefault(a => !a.IsNew);
                // Persisted articles are preferred as the initial choice. The first option is used
                // only when every option is new. An empty list leaves nothing selected.
                this.SelectedArticle = firstExisting ?? articleOptions.First();
            }
        }

        protected override void OnUserClickedX()
        {
            // Closing with X takes this path, which unloads the property view model and detaches
            // the CanExecuteChanged handler.
            this.UnsubscribeFromEvents();
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            // The null-conditional covers a window that closes before Load has created the
            // property view model.
            propertyViewModel?.Unload();
        }

        #region HELPERS

        private void RefreshCanSave(object sender, EventArgs e)
        {
            this.OkCommand.RaiseCanExecuteChanged();
        }

        private void UnsubscribeFromEvents()
        {
            if (this.propertyViewModel == null)
                return;

            this.propertyViewModel.Unload();
            this.propertyViewModel.OkCommand.CanExecuteChanged -= this.RefreshCanSave;
        }

        private void Save(object obj)
        {
            if (!CanSave())
                return;

            // A new article is persisted before the occurrence. If level selection is cancelled or
            // the article save reports false, nothing is saved and the dialog stays open.
            if (SelectedArticle.IsNew && !ConfigureAndSaveArticleIfNeeded())
                return;

            newOccurrence.Article = SelectedArticle;
            // The property values are written onto the occurrence inside the mediator's Add,
            // immediately before the service saves it. The outcome becomes the dialog result.
            DialogResult = scope.For<Occurrence>().Add.Execute(new[] { newOccurrence }, o =>
            {
                this.propertyViewModel.Save(obj);
                return systemComponentService.SaveSystemComponent(newOccurrence);
            });
            // The dialog closes whatever the save outcome was. Callers read DialogResult to tell
            // the two apart.
            Close();
        }

        private bool ConfigureAndSaveArticleIfNeeded()
        {
            // An article needs a level, given either as an object or as an id. When neither is
            // set, the user is asked for one. A cancelled choice leaves Level null and the save is
            // abandoned.
            if (SelectedArticle.Level == null && SelectedArticle.ArticleLevelId == 0)
            {
                this.articleLevelSelectionDialogService.SelectArticleLevel(l => this.SelectedArticle.Level = l);
                if (SelectedArticle.Level == null)
                    return false;
            }

            // This is null when no classification type is marked as system-number giving. It is
            // passed to the persister as it is.
            var systemClassification = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            var responsibilityProperty = PropertyViewModel.Properties.FirstOrDefault(p => p.Definition.Id.TechnicalEquals("responsibility_prop"));
            if (responsibilityProperty != null)
            {
                // The responsibility picked in the dialog is copied onto the new article so that
                // both records agree.
                SelectedArticle.Responsibility = (Responsibility)responsibilityProperty.Value;
            }

            return scope.For<Article>().Add.Execute(SelectedArticle, a => articlePersister.Save(a, systemClassification));
        }

        private bool CanSave()
        {
            return selectedArticle != null && propertyViewModel != null && this.propertyViewModel.CanSave();
        }


        /// <summary>    Updates the default responsibility found in the project settings when article changes </summary>
        private void UpdateDefaultResponsibility()
        {
            var responsibilityProperty = PropertyViewModel.Properties.FirstOrDefault(p => p.Definition.Id.TechnicalEquals("responsibility_prop"));
            if (responsibilityProperty != null)
            {
                // A null selection clears the responsibility field.
                responsibilityProperty.Value = this.selectedArticle?.Responsibility;
            }
        }

        /// <summary>    Updates the running number to the next standard value based on article </summary>
        ///
        /// <param name="value">    The article selected. </param>
        private void CalculateRunningNo(Article value)
        {
            if (value == null)
                return;

            var runNoProp = this.propertyViewModel.Properties.FirstOrDefault(p => p.Definition.Id.TechnicalEquals("run_no"));
            if (runNoProp == null)
                return;

            // The database function returns the next running number for this article id. It
            // overwrites any value the user typed, each time the article changes.
            runNoProp.Value = executer.ExecuteScalarParams("SELECT get_next_occurrence_running_number(?)", value.Id);
        }
        #endregion HELPERS
        #endregion METHODS
    }
}
