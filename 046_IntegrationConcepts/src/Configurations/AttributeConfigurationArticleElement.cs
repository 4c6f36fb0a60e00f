/*
 * Element type that CreateNewElement picks for article-prefixed attribute ids; it adds no members
 * of its own.
 */
using Infrastructure.Syntax;
using Integration.Concepts.Model;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationArticleElement : AttributeConfigurationDynElement
    {
        public AttributeConfigurationArticleElement()
        {
        }
    }
}
