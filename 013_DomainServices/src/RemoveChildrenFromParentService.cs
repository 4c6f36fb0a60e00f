/*
 * Detaches articles from their parents by setting article.parent_id to NULL. It can clear the
 * parent of every child of the given parents, found through article_children, or clear the parent
 * of the given child articles. After detaching given children, it reloads their Parent id so the
 * in-memory articles match the stored values.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services
{
    public class RemoveChildrenFromParentService : IRemoveChildrenFromParentService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IItemPropertyMapper<Article> mapper;
        private readonly IDbItemBuilder<Article> articleReader;

        public RemoveChildrenFromParentService(ISqlExecuter sqlExecuter, IItemPropertyMapper<Article> mapper, IDbItemBuilder<Article> articleReader)
        {
            this.sqlExecuter = sqlExecuter;
            this.mapper = mapper;
            this.articleReader = articleReader;
        }

        public bool ContainsChildren(IEnumerable<Article> articles)
        {
            var ids = string.Join(",", articles.Select(a => a.Id));
            // Counts article_children rows whose parent is any of the given articles, and returns
            // true if there is at least one.
            return sqlExecuter.ExecuteScalar<int>("SELECT count(ac.parent_id) FROM article_children ac WHERE ac.parent_id IN (" + ids + ");") > 0;
        }

        public bool RemoveChildren(IEnumerable<Article> articles)
        {
            var articleList = articles.ToList();
            var ids = string.Join(",", articleList.Select(a => a.Id));
            // The subquery collects every child of the given parents, and all of them are detached
            // in one UPDATE.
            if (!sqlExecuter.ExecuteNonQuery("UPDATE article SET parent_id = NULL WHERE article_id IN (SELECT ac.child_id FROM article_children ac WHERE ac.parent_id IN (" + ids + "));"))
            {
                return false;
            }
            return true;
        }

        public bool RemoveFromParent(IEnumerable<Article> childArticles)
        {
            var articleList = childArticles.ToList();
            var idList = articleList.Select(a => a.Id).ToList();
            // For an empty input, result starts as false, so no statement runs and false is
            // returned without a reload.
            var result = idList.Any();
            foreach (var id in idList)
            {
                // ExecuteNonQuery comes before &&, so every id is still updated after a failure.
                // Any single failure makes the method return false and skips the reload.
                result = sqlExecuter.ExecuteNonQuery($"UPDATE article SET parent_id = NULL WHERE article_id = {id}") && result;
            }
            if (!result)
            {
                return false;
            }
            // The reload requests the Id of the Parent relation, as given by the article property
            // mapper, for the articles just detached.
            articleReader.Reload(articleList,
                                new[] {mapper.GetRelatedMapper(x => x.Parent).GetDbProperty(x => x.Id)},
                                null);
            return true;
        }
    }
}
