using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Navigation;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;

namespace Desktop.Articles.Navigation
{
    /// <summary>
    /// Drops of items onto an item level of the item level tree (the twin of the room level tree's
    /// manager): the items move to that level. Nothing in the tree itself can be dragged; a drop
    /// needs write rights on equipment and no read-only item among the dropped ones.
    /// </summary>
    internal class ArticleLevelDragAndDropManager : IArticleLevelDragAndDropManager
    {
        private readonly Mediator scope;
        private readonly IUserPermission userPermission;
        private readonly IDbItemPersisterFactory persisterFactory;

        public ArticleLevelDragAndDropManager(Mediator scope, IUserPermission userPermission, IDbItemPersisterFactory persisterFactory)
        {
            this.scope = scope;
            this.userPermission = userPermission;
            this.persisterFactory = persisterFactory;
        }

        public bool CanDrag(object dragSource)
        {
            return false;
        }

        public bool CanDrop(object dragSource, object dropTarget)
        {
            var articles = DraggedArticles(dragSource);
            if (articles == null || !(dropTarget is ArticleLevel))
                return false;

            if (articles.Any(article => article.IsReadOnly(userPermission)))
                return false;

            return userPermission.EquipmentRights.HasAtLeast(PermissionLevel.Write);
        }

        public void Drop(object dragSource, object dropTarget)
        {
            var articles = DraggedArticles(dragSource);
            if (articles == null || !(dropTarget is ArticleLevel level))
                return;

            // Items already on the level stay as they are.
            var toMove = articles.Where(article => article.ArticleLevelId != level.Id).ToList();
            if (!toMove.Any())
                return;

            var persister = persisterFactory.Get<Article>();
            scope.For<Article>().Edit.ExecuteMany(toMove, list => list.All(article =>
            {
                article.ArticleLevelId = level.Id;
                article.Level = level;
                return persister.Save(article);
            }));
        }

        /// <summary>
        /// A drag carries one item or a list of items; anything else gives null.
        /// </summary>
        private static IList<Article> DraggedArticles(object dragSource)
        {
            if (dragSource is Article article)
                return new List<Article> { article };
            return dragSource as IList<Article>;
        }
    }
}
