/*
 * Opens the article of the first selected occurrence in the article dialog, where the user can
 * browse through the articles of every occurrence listed in the occurrence list pane. Execute
 * quietly does nothing when that pane is not shown, holds another view model type, or has no
 * items.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Articles.Dialogs;
using SYVARO.Occurrences.ViewModels;

namespace SYVARO.Occurrences.Commands
{
    public class OpenArticleForOccurrenceCommand : MidafenCommand
    {
        public OpenArticleForOccurrenceCommand(Mediator scope)
            : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_OPEN_ARTICLE"); }
        }

        public override bool CanExecute(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return false;
            }

            // Any non-empty selection enables the command, but only the first occurrence's article
            // is opened.
            return !Scope.For<Occurrence>().Selection.Get().Empty();
        }

        public override void Execute(object parameter)
        {
            var article = Scope.For<Occurrence>().Selection.Get().First().Article;
            var occurrenceListPaneType = typeof(OccurrenceListViewModel);
            var occurrenceListPaneView = Scope.Views.GetIfShown(occurrenceListPaneType);

            if (occurrenceListPaneView == null)
            {
                return;
            }

            var occurrenceListPaneViewModel = occurrenceListPaneView.ViewModel as OccurrenceListViewModel;

            if (occurrenceListPaneViewModel == null)
            {
                return;
            }

            if (occurrenceListPaneViewModel.Items.IsNullOrEmpty())
            {
                return;
            }

            // The browse list takes each listed item's article in list order and drops nulls. An
            // article stays duplicated when several listed occurrences share it.
            var articlesToBrowse = occurrenceListPaneViewModel.Items.Select(i => i.Item.Article).IgnoreNulls().ToList();
            // The dialog is told to set the global selection while the user navigates.
            var openTemplateDialogNavigator = new ArticleDialog.OpenArticleDialogNavigator(Scope, articlesToBrowse, ArticleDialog.DialogSelectionBehavior.SetGlobalSelection);
            openTemplateDialogNavigator.OpenItem(article);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
