/*
 * Maps Rds elements to the external_app_configuration_rfp_element table.
 */
using System.Linq.Expressions;
using Infrastructure.ORM;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationRdsElementMapper : AbstractAttributeConfigurationElementMapper<AttributeConfigurationRdsElement>
    {
        public AttributeConfigurationRdsElementMapper()
            : base("external_app_configuration_rfp_element")
        {
            // Adds the four dyn gui id columns, which the dyn element fills only when its Galtenix
            // attribute is a dyn gui field.
            this.Value("flag_no").BindTo<string>(x => x.FlagNo);
            this.Value("group_no").BindTo<string>(x => x.GroupNo);
            this.Value("group_element_no").BindTo<string>(x => x.GroupElementNo);
            this.Value("field_no").BindTo<string>(x => x.FieldNo);
        }
    }
}
