/*
 * Builds a new attribute configuration, fills in its scope, attribute manager and a name derived
 * from the identifiers, then saves and returns it. The result of Save is not checked, so the
 * configuration is returned either way.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Execution;
using Integration.Concepts.Syncing;

namespace Integration.Concepts.Configurations
{
    [Singleton]
    public class AttributeConfigurationFactory : IAttributeConfigurationFactory
    {
        public IAttributeConfigurationPersisted CreateSaveAttributeConfiguration(
            IIdentifierCollection applicableTo,
            IAttributeConfigurationBuilderWrite builder,
            IConfigurationAttributeDefinitionManager dbAttributeManager,
            IAttributeConfigurationPersister configurationPersister)
        {
            var newConfig = builder.NewAttributeConfiguration();
            newConfig.ApplicableTo = applicableTo;
            newConfig.GaltenixConfigAttributeManager = dbAttributeManager;
            newConfig.Name = GenerateName(applicableTo);
            configurationPersister.Save(newConfig);
            return newConfig;
        }

        /// <summary>
        /// Joins identifiers with commas and appends PartTwo only when it is non-empty: (Wall,
        /// empty) and (Door, Ext) give 'Wall, Door - Ext'; no identifiers give an empty string.
        /// </summary>
        private static string GenerateName(IEnumerable<IIdentifier> applicableTo)
        {
            return string.Join(", ", applicableTo.Select(id => string.IsNullOrEmpty(id.PartTwo) ? id.PartOne : id.PartOne + " - " + id.PartTwo));
        }
    }
}
