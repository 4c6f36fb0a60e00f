/*
 * Maps article configuration elements to the external_app_configuration_article_element table by
 * binding each property to a column through lambda selectors in the constructor. Direction is
 * bound as the enum type, while the element itself keeps it as an int in DbDirection.
 */
using System.Linq.Expressions;
using Infrastructure.ORM;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationArticleElementMapper : AbstractAttributeConfigurationElementMapper<AttributeConfigurationArticleElement>
    {
        public AttributeConfigurationArticleElementMapper() : base("external_app_configuration_article_element")
        {
            this.SerialId("id").BindTo<int>(x => x.Id);
            this.Value("configuration").BindTo<int>(x => x.Configuration);
            this.Value("galtenix_attribute_id").BindTo<string>(x => x.GaltenixAttributeId);
            this.Value("galtenix_attribute_label").BindTo<string>(x => x.GaltenixAttributeLabel);
            this.Value("direction").BindTo<AttributeConfigurationElementDirection>(x => x.Direction);
            this.Value("external_attribute_id").BindTo<string>(x => x.ExternalAttributeId);
            this.Value("external_attribute_label").BindTo<string>(x => x.ExternalAttributeLabel);
            // The last four columns hold the dyn gui ids as plain strings, with no nullability
            // rule.
            this.Value("flag_no").BindTo<string>(x => x.FlagNo);
            this.Value("group_no").BindTo<string>(x => x.GroupNo);
            this.Value("group_element_no").BindTo<string>(x => x.GroupElementNo);
            this.Value("field_no").BindTo<string>(x => x.FieldNo);
        }
    }
}
