/*
 * Declares one call that returns a persisted attribute configuration; implementers decide its
 * source.
 */
using Infrastructure.Syntax;
using Integration.Concepts.Configurations;

namespace Integration.Components.Loading
{
    public interface IArticleConfigProvider
    {
        IAttributeConfigurationPersisted RetrieveConfig();
    }
}
