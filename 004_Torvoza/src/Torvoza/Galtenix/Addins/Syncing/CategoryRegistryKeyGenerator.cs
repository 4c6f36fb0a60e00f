/*
 * Builds registry keys under one fixed per-user configurations path, naming each key after a
 * configuration type and the sorted, de-duplicated keys of the configurations' applicable-to ids.
 * The persister uses these keys to store and read the selection for a category group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Registry;
using static Desktop.Common.Registry.Registry;
using Infrastructure.Extensions;
using Infrastructure.Framework.Execution;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    [Singleton]
    public class CategoryRegistryKeyGenerator : ICategoryRegistryKeyGenerator
    {
        public static readonly string REGPATH_CONFIGS = @"HKEY_CURRENT_USER\Software\galtenix\revit\configurations";

        public RegistryKeyPath GetPathFor(IHaveCategory externalItem)
        {
            // Ignores the item and returns the same configurations path every time; a path that
            // fails to parse raises InvalidOperationException carrying the underlying failure in
            // its message.
            return RegistryKeyPath.Create(REGPATH_CONFIGS).OnFailure(exc => { throw new InvalidOperationException(string.Format("The \"{0}\" is not a valid registry path:\n\n{1}", nameof(REGPATH_CONFIGS), exc)); });
        }

        public Registry.IKey GenerateKeyFor(ICategoryConfigurationGroup group)
        {
            return new Registry.Key(GenerateRegistryKeyName(group), true, REGPATH_CONFIGS);
        }

        public Registry.IKey GenerateKeyFor(IAttributeConfigurationPersisted attributeConfiguration)
        {
            var key = this.BuildStringForConfigurations(new List<IAttributeConfigurationPersisted> { attributeConfiguration });
            return new Registry.Key(key, true, REGPATH_CONFIGS);
        }

        /// <summary>
        /// The name is built from the user-filtered options, so the key changes when those options
        /// change.
        /// </summary>
        private String GenerateRegistryKeyName(ICategoryConfigurationGroup group)
        {
            return this.BuildStringForConfigurations(group.Options);
        }

        private String BuildStringForConfigurations(IEnumerable<IAttributeConfigurationPersisted> configurations)
        {
            var ids = new List<String>();
            var type = String.Empty;

            foreach (var configuration in configurations)
            {
                foreach (var id in configuration.ApplicableTo.Where(s => s != null))
                {
                    if (!ids.Contains(id.Key))
                    {
                        ids.Add(id.Key);
                    }
                }

                type = configuration.Type;
            }

            // Only the type of the last configuration enumerated is kept; e.g. type Room with ids
            // B, A and B again gives "Room-A, B".
            return "{0}-{1}".FormatWith(type, this.BuildStringForApplicableToIds(ids));
        }

        private String BuildStringForApplicableToIds(IEnumerable<String> ids)
        {
            // Sorting makes the name independent of the order in which configurations and ids were
            // listed.
            return String.Join(", ", ids.OrderBy(id => id));
        }
    }
}
