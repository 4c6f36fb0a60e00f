/*
 * Removes the selected sub-article entries from the currently selected article after the user
 * confirms. CanExecute needs a non-empty sub-article selection with no read-only entry. It also
 * needs a selected article that is saved, not read-only for the current user and within the
 * permission bound. Execute hands the delete to ErrorHandledDelete for SubArticle and then sets
 * the article selection again.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using SYVARO.Commands;
using Frontend.WPF.Dialogs;
using Article = Domain.Article;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Languages;

namespace SYVARO.Articles.Commands
{
    public class DeleteSubCommand : MidafenCommand
    {
        #region Member

        /// <summary>
        /// Executer passed to ErrorHandledDelete.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        #endregion

       

        #region Constructor

        public DeleteSubCommand(Mediator scope, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
        }

        #endregion

        #region Properties
        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_DELETE_SUB_ARTICLE");
            }
        }
        #endregion


        #region Public

        public override bool CanExecute(object parameter)
        {
            var selection = Scope.For<SubArticle>().Selection.Get();
            // A single read-only sub-article disables the whole command, even if the others could
            // be removed.
            if (!selection.Any() || selection.Any(sub => sub.IsReadOnly))
            {
                return false;
            }

            // Only the first selected article is checked as the owner of the sub-articles.
            var article = Scope.For<Article>().Selection.Get().FirstOrDefault();
            if (article == null || article.IsNew || article.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser))
            {
                return false;
            }
            // Final gate: the article's permission value must not exceed PermissionLevel.Read.
            return article.UserPermission <= PermissionLevel.Read;
        }

        public override void Execute(object parameter)
        {
            var selection = Scope.For<SubArticle>().Selection.Get();

            // The singular prompt shows the linked Sub's NumberAndName; the plural prompt shows
            // how many entries are selected.
            var confirmMessage = selection.Count == 1
                ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_SUB_ARTICLE"), selection.First().Sub.NumberAndName)
                : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_SUB_ARTICLES"), selection.Count);

            if(!new Frontend.WPF.Dialogs.WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(confirmMessage))
            {
                return;
            }

            this.ErrorHandledDelete<SubArticle>(sqlExecuter);

            // Re-applies the article selection after the delete, using the article that was
            // selected before it.
            var selectedArticle = Scope.For<Article>().Selection.Get().First();
            Scope.For<Article>().Selection.Set(selectedArticle);
        }
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            var checks = new List<IStaticPermissionCheck>()
            {
                new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
            return checks;
        }
        #endregion
    }
}
