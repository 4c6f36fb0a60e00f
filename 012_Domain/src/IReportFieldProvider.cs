/*
 * Returns an attribute definition's report field as a Maybe, which can be empty.
 */
using Infrastructure.ORM;
using Infrastructure.Syntax;

namespace Domain
{
    public interface IReportFieldProvider
    {
        Maybe<IReportField> Get(IAttributeDefinition definition);
    }
}
