/*
 * Opens the article selection dialog used to add occurrences for an equipment list category.
 * ShowAddOccurrenceDialog gets search and tree-view parameters from the parameter factory. It also
 * gets a prepopulated list when the category has an article level. It then builds the view model
 * with an empty initial selection, the add-item service, the current user and onOkAction, and
 * shows the model's view through the common dialog service.
 */
namespace SYVARO.Finishes.Searching
{
    using System;
    using System.Collections.Generic;
    using Domain;
    using SYVARO.Articles.Dialogs;
    using SYVARO.ViewModels.Search;

    public class FinishesDialogsService : IFinishesDialogsService
    {
        private readonly IAddItemDialogService addItemDialogService;
        private readonly IUser currentUser;
        private readonly IAddOccurrenceDialogParameterFactory parameterFactory;

        public FinishesDialogsService(IAddOccurrenceDialogParameterFactory parameterFactory, IAddItemDialogService addItemDialogService, IUser currentUser)
        {
            this.parameterFactory = parameterFactory;
            this.addItemDialogService = addItemDialogService;
            this.currentUser = currentUser;
        }

        public void ShowAddOccurrenceDialog(EquipmentListCategory category, Action<IList<Article>> onOkAction)
        {
            var parameters = this.parameterFactory.BuildSearchAndTreeViewParameters(category);
            // Stays null when the category has no ArticleLevelId, and the view model then receives
            // null for the prepopulated list.
            Desktop.Common.Lists.NamedEntityParameters<Article> prepopulatedListParameters = null;
            if (category.ArticleLevelId.HasValue)
            {
                prepopulatedListParameters = this.parameterFactory.BuildPrepopulatedListParameters(category);
            }

            var viewModel = new SelectArticleWithSuggestionDialogViewModel(new SelectArticleWithSuggestionDialogView(null), onOkAction, parameters, new List<Article>(), prepopulatedListParameters, this.addItemDialogService, category.ArticleLevelId, this.currentUser);
            var view = viewModel.View;
            DialogServiceBase.CommonDialogService.ShowDialog(view);
        }
    }
}
