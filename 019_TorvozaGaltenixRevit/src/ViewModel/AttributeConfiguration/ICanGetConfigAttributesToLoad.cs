/*
 * Contract for picking which database attribute definitions to load from a set of persisted
 * attribute configurations; the second overload also accepts an optional user selection of
 * single-sync attribute configurations, passed as a Maybe so callers can omit it.
 */
namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    using System.Collections.Generic;
    using Infrastructure.Syntax;
    using Infrastructure.ORM.Attribute;
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Addins.Syncing;

    public interface ICanGetConfigAttributesToLoad
    {
        IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad(IEnumerable<IAttributeConfigurationPersisted> configurations);

        IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad(
            IEnumerable<IAttributeConfigurationPersisted> configurations,
            Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations);
    }
}
