/*
 * Supplies the attribute definitions for articles. The core object parameters are wrapped as
 * object definitions and merged with every article attribute definition registered in the
 * container. A configured attribute that cannot be found is given a writable placeholder
 * definition.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.DI;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class AcExternalArticleAttributeManager : IAcExternalArticleAttributeManager
    {
        private readonly ICanGetCoreObjectParameters getCoreObjectParameters;
        private readonly IList<IExternalAttributeDefinition> additionalAttributes;

        public AcExternalArticleAttributeManager(ICanGetCoreObjectParameters getCoreObjectParameters)
        {
            this.getCoreObjectParameters = getCoreObjectParameters;
            // Resolved once at construction, so definitions registered later are not seen by this
            // instance.
            additionalAttributes = Container.Instance.GetAll<IArticleObjectAttributeDefinition>().ToList<IExternalAttributeDefinition>();
        }

        public bool SupportsAttributeCreation => false;

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Core definitions come first, and Union drops any later entry equal to one already
            // yielded, using the default equality.
            return getCoreObjectParameters.GetCoreParameters().Select(x => new ACObjectAttributeDefinition(x)).ToList().Union(additionalAttributes);
        }

        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
            var attrStringId = element.ExternalAttributeId;
            var attrLabel = element.ExternalAttributeLabel;

            // The placeholder is writable, undefined and grouped under "Missing parameters".
            element.ExternalAttributeDefinition = new ACObjectAttributeDefinition(attrStringId, attrLabel, false);
        }
    }
}
