/*
 * Re-parents the selected articles under one article the user picks. The command is enabled only
 * when every selected article is at or below Write permission and none already has a parent.
 * Running it opens a single-article picker whose choice is passed to MakeChildOf. Inside the edit
 * scope's ExecuteMany, that method updates the database, may copy sub-articles after asking the
 * user, and reloads the articles, then broadcasts a refresh event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Events;
using Desktop.Common.Extensions;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Articles.Commands
{
    public class MakeChildCommand : DesktopCommand
    {
        private readonly IUser userPermission;
        private readonly Lazy<ICommonArticleDialogs> articleDialogs;
        private readonly ISqlExecuterWithParams sqlExecuter;
        private readonly ICopySubsService copySubsService;
        private readonly IDbItemBuilderFactory builderFactory;
        public override string Title => Language.GetLang("LANG_BECOME_CHILD_OF_ARTICLE");

        public MakeChildCommand(Mediator scope,
            IUser userPermission,
            Lazy<ICommonArticleDialogs> articleDialogs,
            ISqlExecuterWithParams sqlExecuter,
            ICopySubsService copySubsService,
            IDbItemBuilderFactory builderFactory) : base(scope)
        {
            this.userPermission = userPermission;
            this.articleDialogs = articleDialogs;
            this.sqlExecuter = sqlExecuter;
            this.copySubsService = copySubsService;
            this.builderFactory = builderFactory;
            // Availability is re-checked whenever the article selection or an article changes,
            // because both conditions in CanExecuteCore depend on them.
            RefreshCanExecuteWhenSelectionChange<Article>();
            RefreshCanExecuteWhenItemChange<Article>();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();
            if (!selection.Any())
                return false;

            // This relies on the ordering of the PermissionLevel values; if any selected article
            // already has a Parent relation, the command is disabled.
            return selection.All(a => a.UserPermission <= PermissionLevel.Write) &&
                   !selection.Any(article =>
                       DbItemMapperManager.GetInstance<Article>().GetRelation<Article>(x => x.Parent)
                           .HasRelatedObjectFor(article));
        }

        protected override void ExecuteCore(object parameter)
        {
            articleDialogs.Value.SelectSingleArticleWithLimitedPermission(MakeChildOf);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteEquipmentPermission(userPermission) };
        }

        private void MakeChildOf(Article parent)
        {
            var mapper = LegacyItemPropertyMapperFactory.Create<Article>();
            var builder = builderFactory.Get<Article>();
            var articles = Scope.For<Article>().Selection.Get().ToList();

            // Only the parent's level id is reloaded, so that parent.Level.Id is current for the
            // update below.
            builder.Reload(parent, new[]
            {
                mapper.GetRelatedMapper<Article, Domain.ArticleLevel>(x => x.Level)
                    .GetDbProperty<Domain.ArticleLevel, int>(x => x.Id)
            });
            // The delegate works on the articles captured above; returning false after a failed
            // update skips the sub-article prompt and the reload.
            Func<IList<Article>, bool> func = articlesToCopyInAction =>
            {
                // ReSharper disable once UseStringInterpolation
                var updateSql = "UPDATE article SET parent_id = ?, level_id = ? where article_id IN ({0})"
                    .FormatWith(string.Join(",", articles.Select(a => a.Id)));

                if (!sqlExecuter.ExecuteNoneQueryParams(updateSql, parent.Id, parent.Level.Id))
                    return false;

                // ReSharper disable once UseStringInterpolation
                var countSubs = "SELECT COUNT(*) AS Count FROM article_sub_article where parent_id IN ({0})"
                    .FormatWith(string.Join(",", articles.Select(a => a.Id)));

                // The user is asked only when some selected article already appears as parent_id
                // in article_sub_article, and subs are copied only on a yes.
                if (sqlExecuter.ExecuteQuery(countSubs).FieldGetIntByName("Count") > 0 &&
                    new WpfUtilWrapper().AskFor(Language.GetLang("LANG_COPY_SUBS_FROM_PARENT"), Title))
                {
                    copySubsService.CopySubs(parent, articles);
                }

                // This reload makes the in-memory articles show the new parent and level.
                builder.Reload(articles);
                return true;
            };
            Scope.For<Article>().Edit.ExecuteMany(articles, func);
            Messenger.GlobalMessenger.Publish(new RefreshArticlesEvent());
        }
    }
}
