/*
 * Supplies the current occurrence attribute configuration. The attribute manager is built once
 * from the injected factory. Each GetCurrentConfig call reads every configuration of the current
 * project through that manager and drops those that carry an applicability limitation. It then
 * takes the first of the last-used-or-default ones.
 */
using Integration.Concepts;
using Torvoza.Galtenix.ArchiCAD.Classes;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD
{
    public class InstanceConfigProvider : IInstanceConfigProvider
    {
        public InstanceConfigProvider(Frontend.Infrastructure.IInjectionFactory<ICanGetCoreObjectParameters> canGetCoreObjectParameters)
        {
            AttributeManager = new AcExternalInstanceAttributeManager(canGetCoreObjectParameters.Create());
        }

        public IExternalAttributeManager AttributeManager { get; }

        public IAttributeConfigurationExtended GetCurrentConfig()
        {
            var builderRead = OccurrenceConfigurationBuilder.GetBuilderRead(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance);

            // First throws when no unlimited configuration remains, so a project must define at
            // least one.
            return builderRead
                .GetLastUsedOrDefaultBaseConfigurations(
                    builderRead.AllConfigurations(AttributeManager)
                        .Where(config => !config.HasApplicableToLimitation)).First();
        }
    }
}
