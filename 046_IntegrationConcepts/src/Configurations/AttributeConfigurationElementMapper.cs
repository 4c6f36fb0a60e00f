/*
 * Maps plain configuration elements to the external_app_configuration_element table; this
 * constructor adds no column bindings of its own.
 */
using System.Linq.Expressions;
using Infrastructure.ORM;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationElementMapper : AbstractAttributeConfigurationElementMapper<AttributeConfigurationElement>
    {
        public AttributeConfigurationElementMapper()
            : base("external_app_configuration_element")
        {
        }
    }
}
