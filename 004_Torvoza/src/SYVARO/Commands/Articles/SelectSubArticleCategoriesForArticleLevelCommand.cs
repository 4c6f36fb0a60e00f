/*
 * Lets the user choose, in a modal dialog, which sub-article categories belong to one article
 * level, then writes the choice back. Execute takes every SubArticleCategory from the project
 * cache and pairs them with the level in a view model. It shows the view, and on confirmation
 * replaces the level's SubArticleCategories with the entries marked Included. It then reports
 * their names to the button that ran the command.
 */
namespace SYVARO.Commands.Articles
{
    using Desktop.Common.Commands;
    using Desktop.Common.DynGui.GuiElements;
    using Desktop.Common.Notification;
    using Domain;
    using Frontend.WPF.Dialogs;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.SYVARO.ViewModels;
    using Torvoza.Galtenix.SYVARO.Views;
    using System.Collections.Generic;
    using System.Linq;

    public class SelectSubArticleCategoriesForArticleLevelCommand : MidafenCommand
    {
        private readonly Domain.ArticleLevel articleLevel;

        public SelectSubArticleCategoriesForArticleLevelCommand(
            Mediator scope,
            Domain.ArticleLevel articleLevel)
            : base(scope)
        {
            this.articleLevel = articleLevel;
        }

        public override string Title => Language.GetLang("LANG_SUB_ITEM_CATEGORIES");

        public override bool CanExecute(object parameter)
        {
            // Execute reads and writes this level, so the command is offered only when one was
            // passed in.
            return articleLevel != null;
        }

        public override void Execute(object parameter)
        {
            var availableSubArticleCategories = ProjectBase.CurrentInstance.Cache.Items<SubArticleCategory>();

            var viewModel = new SelectSubArticleCategoriesForArticleLevelViewModel(articleLevel, availableSubArticleCategories);

            var view = new SelectSubArticleCategoriesForArticleLevelView
            {
                Width = 350,
                Height = 300,
            };
            // A cancelled dialog returns here and leaves the level's categories unchanged.
            if (!DialogHelper.ShowDialog(view, viewModel, true))
            {
                return;
            }

            var selectedSubArticleCategories = viewModel.SubArticleCategories
                .Where(x => x.Included)
                .Select(x => x.Category)
                .ToList();

            // The new list replaces the old one; if nothing is included, the level ends up with an
            // empty list.
            articleLevel.SubArticleCategories = selectedSubArticleCategories;

            // For example, included categories named Alpha and Beta become "Alpha, Beta" on the
            // button.
            var selectedSubArticleCategoryString = string.Join(", ", selectedSubArticleCategories.Select(x => x.Name));

            ((GuiElementButton)parameter).SetCommandResult(selectedSubArticleCategoryString);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
