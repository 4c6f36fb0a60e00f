/*
 * Dynamic-GUI configuration element stored in the external_app_configuration_article_element
 * relation; it overrides only the relation name.
 */
using Infrastructure.ORM;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class AttributeConfigurationArticleElement : AttributeConfigurationDynElement
    {
        protected override string DbRelationName
        {
            get { return "external_app_configuration_article_element"; }
        }
    }
}
