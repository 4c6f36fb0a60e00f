/*
 * Supplies the attribute definitions for placed instances. The core object parameters are wrapped
 * as object definitions and merged with every instance attribute definition registered in the
 * container. A configured attribute that is not found gets a writable placeholder.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.DI;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class AcExternalInstanceAttributeManager : IAcExternalInstanceAttributeManager
    {
        private readonly ICanGetCoreObjectParameters getCoreObjectParameters;
        private readonly IList<IExternalAttributeDefinition> additionalAttributes;

        public AcExternalInstanceAttributeManager( ICanGetCoreObjectParameters getCoreObjectParameters)
        {
            this.getCoreObjectParameters = getCoreObjectParameters;
            // Resolved once here, so registrations made after construction are not picked up.
            this.additionalAttributes = Container.Instance.GetAll<IInstanceObjectAttributeDefinition>().ToList<IExternalAttributeDefinition>();
        }

        public bool SupportsAttributeCreation => false;

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Core parameters are read fresh on each call, while the additional definitions stay
            // fixed, and Union drops duplicates.
            return getCoreObjectParameters.GetCoreParameters().Select(x => new ACObjectAttributeDefinition(x)).ToList().Union(additionalAttributes);
        }

        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
            var attrStringId = element.ExternalAttributeId;
            var attrLabel = element.ExternalAttributeLabel;

            // The placeholder keeps the configured id and label, is writable, and reports
            // IsDefined as false.
            element.ExternalAttributeDefinition = new ACObjectAttributeDefinition(attrStringId, attrLabel, false);
        }
    }
}
