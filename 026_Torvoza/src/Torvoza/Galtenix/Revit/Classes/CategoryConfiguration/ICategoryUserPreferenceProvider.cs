/*
 * Searches persisted attribute configurations for the user default that most closely matches an
 * item's category; the result is empty when nothing matches.
 */
using Autodesk.Revit.UI;
using Infrastructure.Syntax;
using Integration.Concepts;
using System.Collections.Generic;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public interface ICategoryUserPreferenceProvider
    {
        Maybe<IAttributeConfigurationPersisted> GetClosestMatchingUserDefault(
            IHaveCategory externalItem,
            IEnumerable<IAttributeConfigurationPersisted>collectionToSearch);
    }
}
