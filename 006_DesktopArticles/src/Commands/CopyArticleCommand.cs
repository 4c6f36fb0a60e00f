/*
 * Copies the selected articles through the article service, then makes the new copies the
 * selection. Whether the command is available is checked again whenever the article selection or
 * an article changes. Execution hands a copy closure to the scope's Add pipeline. Only when that
 * reports success does the Add.After event fire with the copies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Articles.Commands
{
    public class CopyArticleCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IArticleServices articleServices;
        private readonly IDbItemBuilderFactory builderFactory;

        public CopyArticleCommand(
            Mediator scope,
            IUserPermission userPermission,
            IArticleServices articleServices,
            IDbItemBuilderFactory builderFactory)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.articleServices = articleServices;
            this.builderFactory = builderFactory;

            // Without these subscriptions CanExecuteCore would not be re-evaluated when the user
            // selects other articles or an article's state changes.
            RefreshCanExecuteWhenSelectionChange<Article>();
            RefreshCanExecuteWhenItemChange<Article>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_COPY_ARTICLE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            ReadOnlyCollection<Article> articles =
                Scope.For<Article>().Selection.Get();

            // An empty selection disables the command. Otherwise a single null, unsaved or
            // read-only article disables it for the whole selection.
            if (articles.Any())
                return articles.All(
                    x => x != null && !x.IsNew && x.UserPermission.HasWritePermission());

            return false;
        }

        protected override void ExecuteCore(object parameter)
        {
            List<Article> articlesToCopy =
                Scope.For<Article>().Selection.Get().AsList();

            var copiedArticles = new List<Article>();

            // The closure copies this captured list and fills copiedArticles, which the lines
            // after ExecuteMany then publish.
            Func<IList<Article>, bool> copyAction =
                CopyAction(articlesToCopy, copiedArticles);

            // If ExecuteMany returns false the command stops here, so no After event fires and the
            // selection stays unchanged.
            if (!Scope.For<Article>()
                      .Add.ExecuteMany(
                          new List<Article>(),
                          copyAction))
                return;

            Scope.For<Article>().Add.After.Fire(copiedArticles);
            Scope.For<Article>().Selection.Set(copiedArticles);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteEquipmentPermission(userPermission)
            };
        }

        private IEnumerable<Article> GetArticles(IEnumerable<int> articleIds)
        {
            DbItemBuilder<Article> builder =
                builderFactory.Get<Article>();

            // Ids for which the builder returns null are dropped, so the result can be shorter
            // than the id list.
            return
                articleIds.Select(articleId => builder.GetItem(articleId))
                          .Where(a => a != null).AsList();
        }

        private Func<IList<Article>, bool> CopyAction(
            IList<Article> articlesToCopy,
            List<Article> copiedArticles)
        {
            // The closure ignores its list argument, so the empty list passed by ExecuteCore
            // carries no articles; the copy always works on the captured articlesToCopy.
            return dummy =>
            {
                // All ids go to the service in one call. Only positive returned ids count as new
                // articles: a result of [12, 0, 15] passes the check and loads 12 and 15, while
                // [0, 0] makes the closure return false.
                List<int> newArticleIds = articleServices
                    .Copy(articlesToCopy.Select(a => a.Id))
                    .AsList();

                if (!newArticleIds.Any(i => i > 0))
                    return false;

                copiedArticles
                    .AddRange(
                        GetArticles(
                            newArticleIds.Where(i => i > 0)));

                return true;
            };
        }
    }
}
