/*
 * Tests whether a displayable property definition occurs in a list, looking through
 * DisplayableAttributeDefinitionProxy wrappers on both sides. A proxy and the definition it wraps
 * therefore count as equal.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Frontend.Controls.WPF.Property
{
    public static class DisplayablePropertyUtils
    {
        public static bool ContainsPropertyDefinition(IDisplayablePropertyDefinition definitionToSearchFor, IEnumerable<IDisplayablePropertyDefinition> definitions)
        {
            // Only one level of proxy is removed. The comparison uses the searched definition's
            // Equals, so that definition must not be null.
            var unwrappedDefinitionToSearchFor = definitionToSearchFor;
            var anotherWrapper = definitionToSearchFor as DisplayableAttributeDefinitionProxy;
            if (anotherWrapper != null)
            {
                unwrappedDefinitionToSearchFor = anotherWrapper.Definition;
            }
            foreach (var def in definitions)
            {
                var unwrappedDef = def;
                var wrapper = def as DisplayableAttributeDefinitionProxy;
                if (wrapper != null)
                {
                    unwrappedDef = wrapper.Definition;
                }
                if (unwrappedDefinitionToSearchFor.Equals(unwrappedDef))
                {
                    return true;
                }
            }
            // An empty list yields false.
            return false;
        }
    }
}
