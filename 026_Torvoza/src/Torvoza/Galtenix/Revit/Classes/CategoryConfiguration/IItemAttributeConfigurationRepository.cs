/*
 * Loads the stored attribute configurations for items as persisted configurations.
 */
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public interface IItemAttributeConfigurationRepository
    {
        IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations();
    }
}
