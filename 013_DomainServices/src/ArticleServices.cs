/*
 * Runs article deletes and copies directly as SQL through the injected ISqlExecuter and returns
 * what the executer reports. The delete methods and the list overload of Copy put the ids inline
 * in an IN clause. The two-id Copy passes its ids as named parameters.
 */
using Infrastructure.Data;
using Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services
{
    public class ArticleServices : IArticleServices
    {
        private readonly ISqlExecuter sqlExecuter;

        public ArticleServices(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }

        public bool DeleteArticles(IEnumerable<int> articleIds)
        {
            // Ids are ints, so the joined text holds only digits, minus signs and commas; [3, 5]
            // becomes "3,5". Aggregate throws InvalidOperationException on an empty sequence, so
            // an empty id list fails before any SQL runs.
            var idsAsStringList = articleIds.Select(x => x.ToString()).ToList();
            var idsAsString = idsAsStringList.Aggregate((x, y) => x + "," + y);
            var query = $"DELETE FROM article where article_id IN ({idsAsString})";
            return this.sqlExecuter.ExecuteNonQuery(query);
        }

        public bool DeleteRoomTemplateOccurrencesForArticles(IEnumerable<int> articleIds)
        {
            var idsAsStringList = articleIds.Select(x => x.ToString()).ToList();
            var idsAsString = idsAsStringList.Aggregate((x, y) => x + "," + y);
            var query = $"DELETE FROM article_std_room_quantity where article_id IN ({idsAsString})";
            return this.sqlExecuter.ExecuteNonQuery(query);
        }

        public bool DeleteRoomOccurrencesForArticles(IEnumerable<int> articleIds)
        {
            var idsAsStringList = articleIds.Select(x => x.ToString()).ToList();
            var idsAsString = idsAsStringList.Aggregate((x, y) => x + "," + y);
            var query = $"DELETE FROM occurrence where article_id IN ({idsAsString})";
            return this.sqlExecuter.ExecuteNonQuery(query);
        }

        public IEnumerable<int> Copy(IEnumerable<int> articleIds)
        {
            var articleCopyIds = new List<int>();
            var articleIdsList = articleIds.AsList();
            // An empty list returns at once, so the query is never built with an empty IN ().
            if (!articleIdsList.Any())
            {
                return articleCopyIds;
            }

            // copy_article runs once per matching article row, and each row's first column is
            // collected as an int. Ids that match no article therefore produce no copy id.
            this.sqlExecuter.ExecuteToReader($"SELECT copy_article(article_id) from article where article_id IN ({string.Join(",", articleIdsList)})", reader =>
            {
                while (reader.HasRows && reader.Read())
                {
                    articleCopyIds.Add((int)reader[0]);
                }
            });

            return articleCopyIds;
        }

        public bool Copy(int fromArticleId, int toArticleId)
        {
            // A non-positive id returns false without touching the database.
            if (fromArticleId <= 0 || toArticleId <= 0)
            {
                return false;
            }

            return this.sqlExecuter.ExecuteNonQuery(
                "SELECT copy_article_spec(:from_article_id, :to_article_id);",
                new ParamDictionary
                {
                    { "from_article_id", fromArticleId },
                    { "to_article_id", toArticleId }
                });
        }
    }
}
