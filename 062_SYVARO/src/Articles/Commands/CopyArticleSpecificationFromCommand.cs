/*
 * Lets the user pick one source article in a dialog and copies its specification onto every
 * article currently selected, using CopyArticleSpecificationService. CanExecute requires a
 * non-empty selection of saved articles. Execute opens the picker with CopyArticleSpecification as
 * its callback. The callback makes one copy call per selected article, lists all failures in a
 * single error box and fires the article edit event for the successful ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;

namespace SYVARO.Articles.Commands
{
    public class CopyArticleSpecificationFromCommand : MidafenCommand
    {
        #region constructors
        
        public CopyArticleSpecificationFromCommand(
            Mediator scope, 
            IUserPermission userPermission, 
            IMessageBoxService messageBoxService,
            ISqlExecuter executer)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            // Each command instance builds its own copy service over the given executer, and the
            // executer is kept nowhere else in this class.
            copyService = new CopyArticleSpecificationService(executer);
        }

        #endregion

        #region properties
        
        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_COPY_SPECIFICATION_FROM");
            }
        }

        #endregion

        #region methods

        public override bool CanExecute(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();

            if (selection.Any())
            {
                // Every selected article must already be saved (not IsNew) and have a
                // UserPermission that compares at or below PermissionLevel.Limited; an empty
                // selection falls through to false.
                return selection.All(x => !x.IsNew && x.UserPermission <= PermissionLevel.Limited);
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            // The dialog passes the chosen article to CopyArticleSpecification, which ignores a
            // null argument.
            Frontend.Infrastructure.DI.Container.Instance.Get<ICommonArticleDialogs>().SelectSingleArticleWithLimitedPermission(CopyArticleSpecification);
        }

        #endregion

        #region protected methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new IStaticPermissionCheck[]
                   {
                       new HasAtLeastWriteEquipmentPermission(userPermission)
                   };
        }

        #endregion

        #region private methods

        private void CopyArticleSpecification(Article copyFromArticle)
        {
            // A null source, as when no article was chosen, ends the method with nothing copied
            // and no message shown.
            if (copyFromArticle == null)
            {
                return;
            }

            IList<Article> savedArticles = new List<Article>();
            IList<Article> failedArticles = new List<Article>();

            // ToList copies the selection so the loop runs over a fixed list; each target gets its
            // own Copy call from the source id, so one failure does not stop the others.
            foreach (var article in Scope.For<Article>().Selection.Get().ToList())
            {
                if (!copyService.Copy(copyFromArticle.Id, article.Id))
                {
                    failedArticles.Add(article);
                }
                else
                {
                    savedArticles.Add(article);
                }
            }

            if (failedArticles.Any())
            {
                // Aggregate throws on an empty sequence, which the Any check above rules out; with
                // two failed articles the text is the first NumberAndName, a newline, then the
                // second.
                var labelText = failedArticles.Select(article => article.NumberAndName).Aggregate((labels, label) => labels + "\n" + label);
                var messageBoxMessage = string.Format("{0}:\n{1}", Language.GetLang("LANG_COPYING_ARTICLE_SPECIFICATION_TO_ARTICLES_FAILED"), labelText);
                this.messageBoxService.Show(messageBoxMessage, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            if (savedArticles.Any())
            {
                // Only articles whose copy succeeded are passed to the edit event, and the event
                // is not fired when every copy failed.
                Scope.For<Article>().Edit.After.Fire(savedArticles);
            }

        }

        #endregion

        #region private fields

        private readonly IUserPermission userPermission;

        private readonly IMessageBoxService messageBoxService;

        private readonly CopyArticleSpecificationService copyService;

        #endregion

    }
}
