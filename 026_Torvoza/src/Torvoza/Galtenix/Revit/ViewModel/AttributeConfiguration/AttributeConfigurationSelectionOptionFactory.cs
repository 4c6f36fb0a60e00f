/*
 * Turns persisted attribute configurations into an ordered list of selection options.
 * User-available configurations come first. When any configuration is not available to users, two
 * label entries are added: one before the shared configurations and one before the admin-only
 * ones. For example, public A and private B give [configurations label, A, admin label, B], while
 * public A alone gives just [A].
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Concepts.Configurations;
using Languages;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    using Language = Languages.Language;
    public class AttributeConfigurationSelectionOptionFactory : IAttributeConfigurationSelectionOptionFactory
    {
        public List<AttributeConfigurationSelectionOption> CreateFromConfigs(IEnumerable<IAttributeConfigurationPersisted> configs)
        {
            List<AttributeConfigurationSelectionOption> options = new List<AttributeConfigurationSelectionOption>();

            // Reuses the input when it is already an array, so a lazy sequence is enumerated only
            // once across the two filters below.
            var configArray = configs as IAttributeConfigurationPersisted[] ?? configs.ToArray();

            // Private entries are collected in advance because their existence decides whether
            // both label entries are inserted.
            var privateConfigs = configArray.Where(c => !c.AvailableToUsers)
                                            .Select(c => new AttributeConfigurationSelectionOption(c))
                                            .ToList();

            if (privateConfigs.Any())
            {
                options.Add(new AttributeConfigurationSelectionOption(Language.GetLang("LANG_CONFIGURATIONS"), false, true));
            }
            options.AddRangeUnique(configArray.Where(c => c.AvailableToUsers)
                                              .Select(c => new AttributeConfigurationSelectionOption(c)));

            if (privateConfigs.Any())
            {
                options.Add(new AttributeConfigurationSelectionOption(Language.GetLang("LANG_ADMIN_CONFIGS"), false, true));
                options.AddRangeUnique(privateConfigs);
            }

            return options;
        }
    }
}
