namespace Desktop.Systems.DialogServices
{
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.Property;

    using Domain;
    using Domain.Services.Systems;
    using Frontend.Infrastructure;
    using Frontend.WPF.Dialogs;

    using Infrastructure.Extensions;

    using Languages;

    /// <summary>   Dialog service for the CreateSystemComponent dialog </summary>
    public class SystemComponentDialogService : ISystemComponentDialogService
    {
        #region FIELDS

        private readonly IInjectionFactory<CreateSystemComponentView> viewFactory;
        private readonly IInjectionFactory<IArticlePersister> articlePersisterFactory;
        private readonly IArticleSuggestionsServiceForCreateSystemComponent suggestionService;
        private readonly IProject currentProject;
        private readonly IUserPermission permission;
        private readonly IDialogHelper dialogHelper;
        #endregion FIELDS

        #region CTOR

        /// <summary>   Initializes a new instance of the SystemComponentDialogService class. </summary>
        /// <param name="viewFactory">                  factory for the create system component view. </param>
        /// <param name="articlePersisterFactory">      factory for article persister. </param>
        /// <param name="suggestionService">            service suggesting articles for the new system component. </param>
        /// <param name="currentProject">               the current project. </param>
        /// <param name="permission">                   user rights. </param>
        /// <param name="dialogHelper">                 helper telling the ui what is modal. </param>
        public SystemComponentDialogService
            (
            IInjectionFactory<CreateSystemComponentView> viewFactory,
            IInjectionFactory<IArticlePersister> articlePersisterFactory,
            IArticleSuggestionsServiceForCreateSystemComponent suggestionService,
            IProject currentProject,
            IUserPermission permission,
            IDialogHelper dialogHelper)
        {
            this.viewFactory = viewFactory;
            this.articlePersisterFactory = articlePersisterFactory;
            this.suggestionService = suggestionService;
            this.currentProject = currentProject;
            this.permission = permission;
            this.dialogHelper = dialogHelper;
        }

        #endregion CTOR

        #region METHODS

        /// <summary>   Create a new SystemComponent based on a classification entry. </summary>
        /// <param name="classificationEntry">  The classification entry to use as filter in suggestion. </param>
        /// <returns>   The new system component. </returns>
        public Occurrence CreateSystemComponentFor(ClassificationEntry classificationEntry)
        {
            classificationEntry.ThrowIfNull(nameof(classificationEntry));

            IList<Article> set;

            // Users with equipment write rights are also offered new, unsaved articles. The new
            // suggestions come first in the list, and Union drops duplicates. Other users see only
            // existing articles.
            if (permission.EquipmentRights.HasWritePermission())
            {
                var newSet = suggestionService.GetSuggestionForNew(classificationEntry);
                var existing = suggestionService.GetSuggestion(classificationEntry);
                set = newSet.Union(existing).ToList();
            }
            else
            {
                set = suggestionService.GetSuggestion(classificationEntry).AsList();
            }

            // The occurrence exists only in memory until the dialog saves it. It belongs to the
            // current project and starts with a quantity of 1.
            var newItem = new Occurrence()
            {
                ProjectId = currentProject.Id,
                Quantity = 1,
            };

            // The title has two lines: the generic heading, then the classification code and name.
            var dialogTitle = Language.GetLang("LANG_NEW_SYSTEM_COMPONENT") + ":\n" + classificationEntry.CodeAndName;
            var created = ShowCreateSystemComponentDialog(newItem, set, articlePersisterFactory.Create(), dialogTitle);

            // Null means the dialog was cancelled or closed without a successful save.
            return created ? newItem : null;
        }

        /// <summary>   Create a new SystemComponent based on an article level. </summary>
        /// <param name="articleLevel"> The system structure level to use as filter in suggestion. </param>
        /// <returns>   The new system component. </returns>
        public Occurrence CreateSystemComponentFor(ArticleLevel articleLevel)
        {
            articleLevel.ThrowIfNull(nameof(articleLevel));

            IList<Article> set;

            if (permission.EquipmentRights.HasWritePermission())
            {
                var newSet = suggestionService.GetSuggestionForNew(articleLevel);
                var existing = suggestionService.GetSuggestion(articleLevel);
                set = newSet.Union(existing).ToList();
            }
            else
            {
                set = suggestionService.GetSuggestion(articleLevel).AsList();
            }

            // The same setup as in the classification overload, filtered by article level instead.
            var newItem = new Occurrence()
                          {
                              ProjectId = currentProject.Id,
                              Quantity = 1,
                          };

            var dialogTitle = Language.GetLang("LANG_NEW_SYSTEM_COMPONENT") + ":\n" + articleLevel.NumberAndName;
            var created = ShowCreateSystemComponentDialog(newItem, set, articlePersisterFactory.Create(), dialogTitle);

            return created ? newItem : null;
        }
        #region HELPERS

        /// <summary>   Shows the create dialog for system components. </summary>
        /// <param name="occurrence">   New created but unstored occurrence. </param>
        /// <param name="articles"> The set of articles to select from. </param>
        /// <param name="persister">    A persister used to store a new article if selected.. </param>
        /// <param name="title">        The dialog title. </param>
        /// <returns>   False if dialog canceled. </returns>
        private bool ShowCreateSystemComponentDialog(Occurrence occurrence, IList<Article> articles, IArticlePersister persister, string title)
        {
            var view = viewFactory.Create();
            // The view model is created together with the view (view first) and reached through
            // DataContext. The cast assumes that this view model type is registered for the view.
            var viewModel = (CreateSystemComponentViewModel)view.DataContext;
            viewModel.Title = title;
            // Title must be set before Load. Load assigns the selection, which fills in the
            // running number.
            viewModel.Load(occurrence, articles, persister);
            // True only when the dialog ended with a successful save.
            return this.dialogHelper.ShowModal(view);
        }
        #endregion HELPERS

        #endregion METHODS
    }
}
