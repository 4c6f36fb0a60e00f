/*
 * Routes a property's lost-focus event to the lost-focus actions offered by a set of providers.
 * PropertyLostFocus gathers the distinct IPropertyLostFocusAction entries from every provider
 * whose PropertyActions is not null. It keeps only the actions whose SourceDefinitions include the
 * event property's definition, either directly or as the definition wrapped by a
 * DisplayableAttributeDefinitionProxy. Each kept action then receives the event property, the
 * properties from the list that match its source definitions in the same way, and the saving and
 * changed flags.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Property
{
    public static class PropertyLostFocusHandler
    {
        public static void PropertyLostFocus(IEnumerable<IDisplayablePropertiesProvider> propertiesProviders, PropertyLostFocusEvent propertyLostFocusEvent, List<PropertyViewModel> properties, bool isSaving)
        {
            var actions = propertiesProviders.Where(p => p.PropertyActions != null).SelectMany(p => p.PropertyActions).OfType<IPropertyLostFocusAction>().Distinct().ToList();
            // Nothing runs when no provider offers a lost-focus action, or when the event
            // property's definition is not an IDisplayableAttributeDefinition.
            if (!actions.Any() || !(propertyLostFocusEvent.Property.Definition is IDisplayableAttributeDefinition))
            {
                return;
            }

            foreach (var action in actions.Where(a => FilterAction(propertyLostFocusEvent, a)).ToList())
            {
                var actionProperties = properties.Where(p => FilterProperty(p, action)).Cast<IProperty>().ToList();
                action.PropertyLostFocus(propertyLostFocusEvent.Property, actionProperties, isSaving, propertyLostFocusEvent.PropertyHasChanged);
            }
        }

        private static bool FilterAction(PropertyLostFocusEvent propertyLostFocusEvent, IPropertyLostFocusAction a)
        {
            // An action with no source definitions is never selected. FilterProperty depends on
            // this, because it reads SourceDefinitions without a null check and only sees actions
            // that passed this filter.
            if (a.SourceDefinitions == null)
            {
                return false;
            }
            if (a.SourceDefinitions.Contains(propertyLostFocusEvent.Property.Definition))
            {
                return true;
            }

            // A proxy also matches when the definition it wraps is listed, so an action listing a
            // raw definition still fires for its proxied form.
            if (propertyLostFocusEvent.Property.Definition is DisplayableAttributeDefinitionProxy displayableAttributeDefinitionProxy && a.SourceDefinitions.Contains(displayableAttributeDefinitionProxy.Definition))
            {
                return true;
            }

            return false;
        }

        private static bool FilterProperty(PropertyViewModel p, IPropertyLostFocusAction action)
        {
            if (action.SourceDefinitions.Contains(p.Definition))
            {
                return true;
            }

            if (p.Definition is DisplayableAttributeDefinitionProxy displayableAttributeDefinitionProxy && action.SourceDefinitions.Contains(displayableAttributeDefinitionProxy.Definition))
            {
                return true;
            }

            return false;
        }
    }
}
