/*
 * Article field provider that returns Nothing for every definition, so callers that skip missing
 * fields add no article columns.
 */
using Infrastructure.ORM;
using Infrastructure.Syntax;

namespace Domain
{
    public class ArticleReportFieldProvider : IReportFieldProvider
    {
        public Maybe<IReportField> Get(IAttributeDefinition definition)
        {
            return Maybe<IReportField>.Nothing;
        }
    }
}
