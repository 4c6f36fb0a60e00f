/*
 * Copies the sub-articles of one article to one or more other articles through the database
 * function copy_subarticle.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;

namespace Domain.Services
{
    public class CopySubsService : ICopySubsService, ICopySubs
    {
        private readonly ISqlExecuter executer;

        public CopySubsService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public void CopySubs(Article from, Article to)
        {
            executer.ExecuteNonQuery("SELECT copy_subarticle(:fromId, :toId)",
                                    new ParamDictionary {{"fromId", from.Id}, {"toId", to.Id}});
        }

        public void CopySubs(Article from, IList<Article> to)
        {
            // A single statement calls copy_subarticle once for each article row whose id is in
            // the joined list; for example, ids 4 and 9 give IN (4,9). Ids with no article row are
            // not called.
            executer.ExecuteNonQuery($"SELECT copy_subarticle(:fromId, article_id) FROM article WHERE article_id IN ({string.Join(",", to.Select(a => a.Id))})",
                                    new ParamDictionary {{"fromId", from.Id}});
        }
    }
}
