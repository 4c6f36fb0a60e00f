namespace Integration.Concepts.Import
{
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Infrastructure.ORM;

    /// <summary>
    /// Includes logic for building import configurations, suitable for most uncommon cases.
    /// </summary>
    /// <typeparam name="TEntity">Entity to build configuration for.</typeparam>
    public abstract class ConfigurationBuilderBase<TEntity> : IConfigurationBuilder
        where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Builds import configuration from given.
        /// </summary>
        public ImportConfiguration GetImportConfiguration(Dictionary<IImportAttribute, string> importAttributeToColumnMap)
        {
            return new ImportConfiguration(
                this.GetConfigurationElements(importAttributeToColumnMap));
        }

        /// <summary>
        /// Builds update configuration from given.
        /// </summary>
        public UpdateConfiguration GetUpdateConfiguration(
            Dictionary<IImportAttribute, string> importAttributeToColumnMap,
            IImportAttribute attributeToUseAsKeyForUpdate,
            string attributeToUseAsKeyForUpdateColumnId)
        {
            // The key element is built separately from the mapped elements, so the key attribute
            // need not appear in the map.
            return new UpdateConfiguration(
                this.GetConfigurationElements(importAttributeToColumnMap),
                new ImportConfigurationElement(attributeToUseAsKeyForUpdate, new ColumnDefinition(attributeToUseAsKeyForUpdateColumnId)));
        }

        private IEnumerable<ImportConfigurationElement> GetConfigurationElements(Dictionary<IImportAttribute, string> importAttributeToColumnMap)
        {
            // Every map entry becomes one element keyed by its column id; the list is materialised
            // so both configurations get a fixed snapshot of the map.
            return importAttributeToColumnMap.Select(pair => new ImportConfigurationElement(pair.Key, new ColumnDefinition(pair.Value))).ToList();
        }
    }
}
