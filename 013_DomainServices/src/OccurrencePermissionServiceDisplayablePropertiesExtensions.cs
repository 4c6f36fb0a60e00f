/*
 * Lets callers ask the read-only question with a displayable property definition. It maps that
 * definition to an attribute definition where it can and then hands the question to the service.
 */
using Domain.DynGui;
using Domain.Services;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property;
using Infrastructure.Property.Model;

namespace Domain.Services
{
    public static class OccurrencePermissionServiceDisplayablePropertiesExtensions
    {
        public static bool IsPropertyReadOnly(this IOccurrencePermissionService service, Occurrence occurrence, IDisplayablePropertyDefinition definition, IUserPermission forUser)
        {
            AttributeDefinition attributeDefinition = definition as AttributeDefinition;

            DisplayableAttributeDefinitionProxy proxy = definition as DisplayableAttributeDefinitionProxy;

            // A proxy's wrapped definition replaces whatever the direct cast produced.
            if (proxy != null)
            {
                attributeDefinition = proxy.Definition;
            }

            // Definitions with no attribute behind them skip the service's per-attribute rules and
            // use only the occurrence's rights and the definition flag.
            if (attributeDefinition == null)
            {
                return occurrence.IsReadOnly(forUser) || definition.IsReadOnly;
            }

            return service.IsPropertyReadOnly(occurrence, attributeDefinition, forUser);
        }
    }
}
