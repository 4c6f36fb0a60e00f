/*
 * Detaches each selected article from its parent, so that each one becomes a top-level article.
 * CanExecute requires a non-empty selection in which every article has permission at most
 * ReadWrite and a related Parent. Execute clears parent_id for all selected ids with one SQL
 * UPDATE. It then reloads the parent relation's Id into the in-memory articles, publishes a global
 * refresh event, and selects the same articles again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;
using Messenger = Frontend.Infrastructure.Notification.Messenger;
using PermissionSet = Domain.PermissionLevel;

namespace SYVARO.Articles.Commands
{
    public class RemoveFromParentCommand : MidafenCommand
    {
        public RemoveFromParentCommand(Desktop.Common.Notification.Mediator scope)
            : base(scope)
        {
        }

        public override string Title => Language.GetLang("LANG_BECOME_PARENT_ARTICLE");

        public override bool CanExecute(object parameter)
        {
            ReadOnlyCollection<Article> selection = this.Scope.For<Article>().Selection.Get();
            // All returns true on an empty sequence, so an empty selection has to be rejected
            // here.
            if (!selection.Any())
            {
                return false;
            }

            // The Parent relation descriptor is used to ask whether each article currently has a
            // parent.
            var parentRel = DbItemMapperManager.GetInstance<Article>().GetRelation<Article>(x => x.Parent);

            return selection.All(x => x.UserPermission <= PermissionSet.ReadWrite && parentRel.HasRelatedObjectFor(x));
        }

        public override void Execute(object parameter)
        {
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();
            var article = new DbItemMapperBuilder<Article>();

            var articles = this.Scope.For<Article>().Selection.Get().ToList();

            SqlExecuter executer = new SqlExecuter();
            // One statement covers every selected article. For example, ids 4 and 7 produce "IN
            // (4,7)".
            executer.ExecuteNoneQueryParams($"UPDATE article SET parent_id = NULL where article_id IN ({string.Join(",", articles.Select(a => a.Id))})");

            // anschliessend bestehende parent artikel aktualisieren
            article.Reload(
                articles,
                new[] { mapper.GetRelatedMapper<Article, Article>(x => x.Parent).GetDbProperty<Article, int>(x => x.Id) });

            // The global refresh event lets any listener reload its articles after the database
            // change.
            Messenger.GlobalMessenger.Publish(new RefreshArticlesEvent());

            // The same article objects are selected again once the refresh event has been
            // published.
            this.Scope.For<Article>().Selection.Set(articles);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
        }
    }
}
