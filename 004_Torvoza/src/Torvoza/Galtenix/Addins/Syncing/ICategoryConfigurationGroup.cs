/*
 * Groups persisted attribute configurations under a settable collection of categories. It exposes
 * the options and all configurations, and the current configuration when that is a
 * sub-configuration. It matches a categorized element as a ConfigMatchResult or a ConfigMatchType,
 * and reports whether having no configuration is allowed.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public interface ICategoryConfigurationGroup
    {
        IEnumerable<IAttributeConfigurationPersisted> Options { get; }
        IIdentifierCollection Categories { get; set; }
        IEnumerable<IAttributeConfigurationPersisted> AllConfigurations { get; }
        IAttributeConfigurationPersisted GetCurrentConfigurationIfSubConfig();
        ConfigMatchResult FindMatch(IHaveCategory element);
        ConfigMatchType IsMatch(IHaveCategory exteralItem);
        bool NoConfigAllowed();
    }
}
