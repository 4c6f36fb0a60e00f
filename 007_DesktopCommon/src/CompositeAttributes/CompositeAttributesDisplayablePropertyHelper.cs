/*
 * Adds composite-attribute properties from the mapper to the pane's property groups, keeping only
 * the composite attributes in the item cache that target the given type and are flagged to show in
 * the pane. The target type is compared with the type's mapped name, ignoring case. The matching
 * attributes become the string ids that composite properties carry. Each matching property is then
 * added as a row to the group whose label equals its attribute group; if no such group exists, one
 * is created and registered.
 */
using System;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Domain.CompositeAttributes;
using Frontend.Controls.WPF.Property;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.CompositeAttributes
{
    public static class CompositeAttributesDisplayablePropertyHelper
    {
        public static void AddCompositeAttributesToDisplayableProperties<TItem>(IItemPropertyMapper<TItem> mapper,
            DisplayablePropertiesGroupCollection displayablePropertiesGroupCollection, IItemCache cache, Type type)
            where TItem : DbParametricItem
        {
            var compositeAttributes = cache.Items<CompositeAttribute>().Where(compositeAttribute =>
                    StringComparer.OrdinalIgnoreCase.Equals(compositeAttribute.TargetType,
                        NameToTypeMapping.GetNameForType(type)))
                .OrderBy(compositeAttribute => compositeAttribute.Position).ToList();
            // The id is "composite_" followed by the attribute's Id, compared ordinally and
            // case-sensitively with StringId; an attribute whose Id is 12 gives "composite_12".
            var compositeAttributeIdsToShow = new System.Collections.Generic.HashSet<string>(compositeAttributes.Where(c => c.ShowInPane)
                .Select(c => "composite_" + c.Id), StringComparer.Ordinal);
            // Rows come out in the order GetAllProperties yields them, because the Position
            // ordering above is lost once the ids go into the set.
            foreach (var compositeAttribute in mapper.GetAllProperties()
                .Where(c =>
                    c.IsComposite() && compositeAttributeIdsToShow.Contains(c.StringId)))
            {
                // Labels are compared with ==, so the match is exact and case-sensitive.
                var group = displayablePropertiesGroupCollection.Groups.Any(g =>
                    g.Label == compositeAttribute.AttributeGroup)
                    ? (DisplayablePropertiesGroup)displayablePropertiesGroupCollection.Groups.First(g =>
                        g.Label == compositeAttribute.AttributeGroup)
                    : new DisplayablePropertiesGroup(compositeAttribute.AttributeGroup);
                group.AddRow(compositeAttribute);
                // This check runs after AddRow, so a new group is registered with its first row
                // already in it; a group found above is already present and is not added again.
                if (displayablePropertiesGroupCollection.Groups.All(a =>
                        a.Label != compositeAttribute.AttributeGroup))
                    displayablePropertiesGroupCollection.AddGroup(group);
            }
        }
    }
}
