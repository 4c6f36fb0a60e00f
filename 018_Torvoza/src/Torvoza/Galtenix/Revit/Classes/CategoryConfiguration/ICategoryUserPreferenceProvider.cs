/*
 * Searches a given collection of persisted attribute configurations for the user default closest
 * to an item's category. The result comes back as a Maybe.
 */
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public interface ICategoryUserPreferenceProvider
    {
        Maybe<IAttributeConfigurationPersisted> GetClosestMatchingUserDefault(IHaveCategory externalItem, IEnumerable<IAttributeConfigurationPersisted> collectionToSearch);
    }
}
