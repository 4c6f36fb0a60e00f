/*
 * Pairs an attribute configuration with a flag, derived from its key attribute's external id,
 * telling whether articles come from IFC types; set Configuration before reading IsTypeBased.
 */
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Articles;

namespace Integration.Ifc.Articles
{
    public class ArticleConfig : IHaveArticleConfiguration
    {
        public bool IsTypeBased => IfcConfigKey.IsTypeKey(Configuration.KeyAttributeDefinition.ExternalAttributeId);
        public IAttributeConfiguration Configuration { get; set; }
    }
}
