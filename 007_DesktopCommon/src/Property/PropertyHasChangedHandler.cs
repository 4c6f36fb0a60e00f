/*
 * Runs the property actions declared by displayable properties providers. On load, every distinct
 * action receives its target and source view models. On a change, only IPropertyChangedAction
 * instances whose sources include the changed definition run. A change also matches through a
 * proxy's wrapped definition, while loading matches definitions directly.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Frontend.Controls.WPF.Property;

namespace Desktop.Common.Property
{
    public static class PropertyHasChangedHandler
    {
        public static void PropertyHasChanged(IEnumerable<IDisplayablePropertiesProvider> propertiesProviders,
                                              PropertyHasChangedEvent propertyHasChangedEvent,
                                              List<PropertyViewModel> properties,
                                              bool isSaving)
        {
            // Providers with null PropertyActions are skipped, and Distinct stops an action shared
            // by several providers from running twice.
            var changedActions = propertiesProviders.Where(p => p.PropertyActions != null)
                .SelectMany(p => p.PropertyActions).OfType<IPropertyChangedAction>().Distinct().ToList();

            if (changedActions.Any())
            {
                // Changes with no property, no definition, or a definition that is not an
                // attribute definition trigger no action.
                if (propertyHasChangedEvent.Property == null || propertyHasChangedEvent.Property.Definition == null || !(propertyHasChangedEvent.Property.Definition is IDisplayableAttributeDefinition))
                {
                    return;
                }
                var actions = changedActions.Where(a =>
                {
                    if (a.SourceDefinitions == null)
                        return false;
                    if (a.SourceDefinitions.Contains(propertyHasChangedEvent.Property.Definition))
                        return true;

                    // A proxied definition also matches when an action lists the definition it
                    // wraps.
                    var proxy = propertyHasChangedEvent.Property.Definition as Infrastructure.ORM.Attribute.DisplayableAttributeDefinitionProxy;
                    if (proxy != null)
                        if (a.SourceDefinitions.Contains((IDisplayableAttributeDefinition)proxy.Definition))
                            return true;
                    return false;
                }).ToList();

                foreach (var changedAction in actions)
                {
                    // The target is the first property equal to the action's target definition and
                    // may be null; sources use the same direct-or-proxy match and are evaluated
                    // lazily.
                    var target = properties.FirstOrDefault(p => p.Definition.Equals(changedAction.TargetDefinition));
                    var sources = properties.Where(p =>
                    {
                        if (changedAction.SourceDefinitions.Contains(p.Definition))
                            return true;

                        var proxy = p.Definition as Infrastructure.ORM.Attribute.DisplayableAttributeDefinitionProxy;
                        if (proxy != null)
                            if (changedAction.SourceDefinitions.Contains((IDisplayableAttributeDefinition)proxy.Definition))
                                return true;
                        return false;
                    });

                    changedAction.SourceChanged(propertyHasChangedEvent.Property, target, sources, isSaving, propertyHasChangedEvent.PropertyHasChanged);
                }
            }
        }

        public static void PropertiesHasBeenLoaded(IEnumerable<IDisplayablePropertiesProvider> propertiesProviders, List<PropertyViewModel> properties)
        {
            var propertyActions = propertiesProviders.Where(p => p.PropertyActions != null)
                .SelectMany(p => p.PropertyActions).Distinct().ToList();

            if (propertyActions.Any())
            {
                foreach (var propertyAction in propertyActions)
                {
                    // Target lookup matches the change path, but sources here use only direct
                    // definition matches, without proxy unwrapping.
                    var target = properties.FirstOrDefault(p => p.Definition.Equals(propertyAction.TargetDefinition));
                    var source = properties.Where(p => propertyAction.SourceDefinitions.Contains(p.Definition));

                    propertyAction.PropertyHasBeenLoaded(target, source);
                }
            }
        }
    }
}
