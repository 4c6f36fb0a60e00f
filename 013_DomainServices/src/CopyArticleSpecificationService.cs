/*
 * Copies one article's specification onto another by calling a database function, after rejecting
 * any id that is zero or negative.
 */
using System.Collections.Generic;
using Infrastructure.Data;

namespace Domain.Services
{
    public class CopyArticleSpecificationService
    {
        private readonly ISqlExecuter executer;
        
        public CopyArticleSpecificationService(ISqlExecuter executer)
        {
            this.executer = executer;
        }
        
        public bool Copy(int fromArticleId, int toArticleId)
        {
            // Invalid ids return false before any database call is made.
            if (fromArticleId <= 0 || toArticleId <= 0) return false;
            
            return executer.ExecuteNoneQuery("SELECT copy_article_spec(:from_article_id, :to_article_id);", 
                new Dictionary<string, object> { { "from_article_id", fromArticleId }, { "to_article_id", toArticleId } });
        }
    }
}
