/*
 * Element type of attribute configurations whose only change is to map itself onto the
 * external_app_configuration_rfp_element relation.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class AttributeConfigurationRdsElement: AttributeConfigurationDynElement
    {
        protected override string DbRelationName
        {
            get
            {
                return "external_app_configuration_rfp_element";
            }
        }
    }
}
