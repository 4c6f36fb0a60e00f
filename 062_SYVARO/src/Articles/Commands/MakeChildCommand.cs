/*
 * Moves the selected articles under an article that the user picks in a single-article dialog.
 * Execute only opens the dialog; the work happens in MakeChildOf, which the dialog calls with the
 * chosen target. MakeChildOf writes parent and level into the article table with raw SQL and may
 * copy sub-articles through CopySubsService. It then reloads the moved articles, fires an Edit
 * notification for each and publishes a RefreshArticlesEvent.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using SYVARO.Commands;
using IDataObject=Torvoza.Galtenix.Interface.IDataObject;
using Torvoza.Galtenix.Language;
using Domain;
using Domain.Services;
using Torvoza.Galtenix.Library;
using Infrastructure.Extensions;
using StringExtensions = Infrastructure.Extensions.StringExtensions;
using Article = Domain.Article;
using StaticRules = Desktop.Common.Commands.StaticRules;


namespace SYVARO.Articles.Commands
{
    public class MakeChildCommand : MidafenCommand
    {
        public MakeChildCommand(Mediator scope)
            : base(scope)
        {
        }

        public override string Title { get { return Language.GetLang("LANG_BECOME_CHILD_OF_ARTICLE"); } }

        #region Override

        /// <summary>
        /// Enabled only for a non-empty selection in which every article's permission value is at
        /// most PermissionLevel.Read and the Parent relation reports no related object for any of
        /// them.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            if (!articles.Any())
            {
                return false;
            }

            if (articles.All(a => a.UserPermission <= PermissionLevel.Read))
            {
                return !articles.Any(article =>
                {
                    return DbItemMapperManager.GetInstance<Article>().GetRelation<Article>(x => x.Parent).HasRelatedObjectFor(article);
                });
            }
            else
            {
                return false;
            }
        }

        public override void Execute(object parameter)
        {
            // MakeChildOf is passed as the callback that receives the picked target article.
            SYVARO.Dialogs.ArticleSingle(Scope.Views.DialogOwner, MakeChildOf,true);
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
        #region Private

        private void MakeChildOf(Article target)
        {
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();
            var builder = new DbItemMapperBuilder<Article>();
            // Reloads the target's level id first, because target.Level.Id is written into every
            // moved article below.
            builder.Reload(target, new List<AttributeDefinition> { mapper.GetRelatedMapper(x => x.Level).GetDbProperty(x => x.Id) });

            // Materialised once so that the same list feeds the update, the count query, the sub
            // copy and the reload.
            var articles = Scope.For<Article>().Selection.Get().ToList();

            var sqlExecuter = new SqlExecuter();

            // One statement moves all selected articles; ids 4 and 9 give IN (4,9), and parent_id
            // and level_id both take the target's values. If the update fails, the method stops
            // here and nothing is reloaded or announced.
            if (!sqlExecuter.ExecuteNoneQuery("UPDATE article SET parent_id = ?, level_id = ? where article_id IN ({0})".FormatWith(string.Join(",", articles.Select(a => a.Id))), target.Id, target.Level.Id))
            {
                return;
            }

            // Counts article_sub_article rows whose parent_id is one of the moved articles; only a
            // count above zero leads to the copy question.
            if (sqlExecuter.ExecuteQuery("SELECT COUNT(*) AS Count FROM article_sub_article where parent_id IN ({0})".FormatWith(string.Join(",", articles.Select(a => a.Id)))).FieldGetIntByName("Count") > 0)
            {
                if(new Frontend.WPF.Dialogs.WpfUtilWrapper(Scope.Views.DialogOwner).AskFor(Language.GetLang("LANG_COPY_SUBS_FROM_PARENT"), Title))
                {
                    var service = new CopySubsService(new SqlExecuter());
                    service.CopySubs(target, articles);
                }
            }

            // The reload comes after the SQL and the optional copy, so the Edit notifications
            // carry the new parent and level.
            builder.Reload(articles);
            articles.ForEach(a => Scope.For<Article>().Edit.Fire(new[] {a}));

            Messenger.Instance.Publish<RefreshArticlesEvent>(new RefreshArticlesEvent());
        }

        #endregion
    }
}
