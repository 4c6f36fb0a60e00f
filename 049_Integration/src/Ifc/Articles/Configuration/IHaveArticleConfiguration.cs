/*
 * Exposes an article attribute configuration and whether articles come from type objects.
 */
using Integration.Concepts;

namespace Integration.IFC.Articles.Configuration
{
    public interface IHaveArticleConfiguration
    {
        bool IsTypeBased { get; }
        IAttributeConfiguration Configuration { get; }
    }
}
