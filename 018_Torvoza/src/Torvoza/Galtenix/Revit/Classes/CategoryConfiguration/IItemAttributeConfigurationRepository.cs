/*
 * Loads persisted attribute configurations from the repository as a sequence.
 */
using Torvoza.Galtenix.Addins.Classes;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public interface IItemAttributeConfigurationRepository
    {
        IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations();
    }
}
