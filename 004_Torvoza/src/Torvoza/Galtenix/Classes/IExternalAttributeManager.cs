/*
 * Contract for a source of external attribute definitions. It returns them all, tells whether new
 * attributes can be created, and handles elements whose attribute was not found.
 */
using System.Collections.Generic;
using Integration.Concepts;

namespace Torvoza.Galtenix.Classes {
    public interface IExternalAttributeManager {
        bool SupportsAttributeCreation { get; }

        List<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions();
        void HandleNotFoundExternalAttribute(AttributeConfigurationElement element);
    }
}
