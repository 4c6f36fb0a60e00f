namespace Torvoza.Galtenix.Addins.Syncing
{
    /// <summary>
    /// Picks the configuration for syncing one categorised element type; its base is the current
    /// item (article) configuration.
    /// </summary>
    public interface IItemCategoryAttributeConfigurationProvider : ICategoryAttributeConfigurationProvider
    {
    }

    /// <summary>
    /// Picks the configuration for syncing one categorised instance; its base is the current
    /// occurrence configuration.
    /// </summary>
    public interface IOccurrenceCategoryAttributeConfigurationProvider : ICategoryAttributeConfigurationProvider
    {
    }
}
