/*
 * Immutable pair of a resolved attribute configuration and how the item's category matched;
 * FindMatch builds it with a null configuration exactly when the type is None.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class ConfigMatchResult
    {
        public ConfigMatchResult(IAttributeConfigurationPersisted config, ConfigMatchType matchType)
        {
            AttributeConfig = config;
            MatchType = matchType;
        }

        public IAttributeConfigurationPersisted AttributeConfig { get; private set; }

        public ConfigMatchType MatchType { get; private set; }
    }
}
