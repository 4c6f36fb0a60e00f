/*
 * Merges each given article into one target article by calling the database function
 * combine_article once per source article.
 */
using System.Collections.Generic;
using Infrastructure.Data;

namespace Domain.Services
{
    internal sealed class TransferOccurrenceService : ITransferOccurrenceService
    {
        private readonly ISqlExecuter executer;

        public TransferOccurrenceService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool TransferOccurrence(IEnumerable<Article> articlesFrom, Article articleTo)
        {
            var result = true;
            foreach (var fromArticle in articlesFrom)
            {
                // The non-short-circuit & keeps calling combine_article for every source after a
                // failure. The result is true only if all calls succeed, and it is also true for
                // an empty list.
                result = result & executer.ExecuteNonQuery("SELECT combine_article(:fromId,:toId)", new ParamDictionary {{"fromId", fromArticle.Id}, {"toId", articleTo.Id}});
            }
            return result;
        }
    }
}
