/*
 * Lists all external attribute definitions and reports whether new ones can be created. It also
 * handles elements whose external attribute was not found.
 */
using System.Collections.Generic;

namespace Integration.Concepts
{
    public interface IExternalAttributeManager
    {
        bool SupportsAttributeCreation { get; }

        IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions();

        void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element);
    }
}
