/*
 * Copies the specification of the single selected article onto articles the user picks in a
 * multi-select dialog. It mirrors the copy-from command with the roles of source and targets
 * swapped. It uses the same service, the same per-target copy loop, the same error box and the
 * same edit event. CanExecute therefore requires exactly one selected article, and the dialog
 * supplies the targets.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;

namespace SYVARO.Articles.Commands
{
    public class CopyArticleSpecificationToCommand : MidafenCommand
    {
        #region constructors

        public CopyArticleSpecificationToCommand(
            Mediator scope, 
            IUserPermission userPermission, 
            IMessageBoxService messageBoxService, 
            ISqlExecuter executer)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            copyService = new CopyArticleSpecificationService(executer);
        }

        #endregion

        #region properties

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_COPY_SPECIFICATION_TO");
            }
        }

        #endregion

        #region methods

        public override bool CanExecute(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();

            if (selection.Count == 1)
            {
                // With exactly one item selected, this tests that article alone: it must be saved
                // and its UserPermission must compare at or below PermissionLevel.Limited.
                return selection.All(x => !x.IsNew && x.UserPermission <= PermissionLevel.Limited);
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            // The dialog gets the window owner, the callback, null as its third argument and
            // PermissionLevel.Limited, and it hands the chosen articles to
            // CopyArticleSpecification as copyToArticles.
            Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.ILegacyDialog>().ArticleMultipleWithPermission(
                Scope.Views.DialogOwner,
                CopyArticleSpecification,
                null,
                PermissionLevel.Limited);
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

        private void CopyArticleSpecification(IList<Article> copyToArticles)
        {
            // A null or empty pick returns before any copy is made or any message is shown.
            if (copyToArticles == null || !copyToArticles.Any())
            {
                return;
            }

            IList<Article> savedArticles = new List<Article>();
            IList<Article> failedArticles = new List<Article>();

            // The source is read from the selection as it stands when the callback runs, not when
            // Execute was called; First throws if that selection is empty.
            var article = Scope.For<Article>().Selection.Get().First();

            foreach (var copyArticle in copyToArticles)
            {
                // Each picked article is copied to on its own; a false result records it as failed
                // and the loop carries on with the next target.
                if (!copyService.Copy(article.Id, copyArticle.Id))
                {
                    failedArticles.Add(copyArticle);
                }
                else
                {
                    savedArticles.Add(copyArticle);
                }
            }

            if (failedArticles.Any())
            {
                // The Any check guarantees at least one label, as Aggregate needs; three failed
                // targets give three lines joined by newlines, placed after the localized heading
                // and a colon.
                var labelText = failedArticles.Select(copyArticle => copyArticle.NumberAndName).Aggregate((labels, label) => labels + "\n" + label);
                var messageBoxMessage = string.Format("{0}:\n{1}", Language.GetLang("LANG_COPYING_ARTICLE_SPECIFICATION_TO_ARTICLES_FAILED"), labelText);
                this.messageBoxService.Show(messageBoxMessage, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            if (savedArticles.Any())
            {
                // Only targets whose copy succeeded are announced as edited, and nothing is fired
                // if all of them failed.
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
