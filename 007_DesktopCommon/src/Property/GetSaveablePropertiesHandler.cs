/*
 * Splits a property list using the first properties provider: if that provider implements
 * ICanSaveProperty, its CanSaveProperty decides which properties are saveable; otherwise all of
 * them count as saveable.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
 
namespace Desktop.Common.Property
{
    public static class GetSaveablePropertiesHandler
    {
        public static List<PropertyViewModel> GetSaveableProperties(
            IEnumerable<IDisplayablePropertiesProvider> propertiesProviders,
            List<PropertyViewModel> properties)
        {
            // First() throws on an empty provider sequence, and only the first provider is ever
            // consulted.
            var itemHandler = propertiesProviders.First();
            var canSaveHandler = itemHandler as ICanSaveProperty;
            // Without a handler the same list instance is returned; with one, a new filtered list
            // is returned.
            return canSaveHandler == null ? properties : properties.Where(p => canSaveHandler.CanSaveProperty(p)).ToList();
        }
 
        public static List<PropertyViewModel> GetUnsaveableProperties(
            IEnumerable<IDisplayablePropertiesProvider> propertiesProviders,
            List<PropertyViewModel> properties)
        {
            var itemHandler = propertiesProviders.First();
            var canSaveHandler = itemHandler as ICanSaveProperty;
            // This is the complement of GetSaveableProperties; with no ICanSaveProperty handler,
            // every property is saveable, so an empty list is returned here.
            return canSaveHandler == null ? new List<PropertyViewModel>() : properties.Where(p => !canSaveHandler.CanSaveProperty(p)).ToList();
        }
    }
}
