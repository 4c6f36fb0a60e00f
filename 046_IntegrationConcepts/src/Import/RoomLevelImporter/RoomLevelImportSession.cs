/*
 * Carries room level state through one import run. It holds a cache of existing and newly imported
 * levels, and a converter that turns parent level values into parent links. Initialization loads
 * all levels with their parents into the cache, each imported batch is added, and completion
 * clears it. Parent attribute values go to the selected converter, and the only converter this
 * class ever selects is the full-number one.
 */
using Domain;
using Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    public class RoomLevelImportSession : IImportSession<RoomLevel>
    {
        private readonly IDbItemBuilder<RoomLevel> builder;
        private readonly RoomLevelCache cache;
        private readonly IParentLevelConverter fullNumberConverter;
        private IParentLevelConverter selectedConverter;

        public RoomLevelImportSession(IList<RoomFunctionStructureName> roomFunctionStructureNames, IDbItemBuilder<RoomLevel> builder)
        {
            this.builder = builder;
            cache = new RoomLevelCache(roomFunctionStructureNames);
            fullNumberConverter = new ParentLevelByFullNumberConverter(cache);
            selectedConverter = fullNumberConverter;
        }

        public void SetConverter(ConverterOption option)
        {
            // Any other option leaves the current selection unchanged.
            if (option == ConverterOption.None) { selectedConverter = fullNumberConverter; }
        }

        public void OnSessionInitialize()
        {
            // Parent is loaded eagerly because the cache reads Parent.Id for every non-root level.
            var all = builder.Including(x => x.Parent).Get().ToList();
            cache.Load(all);
        }

        public void OnSessionCompleted()
        {
            cache.Clear();
        }

        public void OnItemsImported(IEnumerable<RoomLevel> items)
        {
            // Newly imported levels join the cache, so later rows can name them as parents by full
            // number.
            var importedItems = items.ToList();
            cache.Load(importedItems);
        }

        /// <summary>
        /// Updates leave the cache as it was loaded.
        /// </summary>
        public void OnItemsUpdated(IEnumerable<RoomLevel> items)
        {

        }

        public bool ShouldSetItemAttributeValueOnSession(IImportAttribute forAttribute)
        {
            // Asks the full number converter directly rather than selectedConverter; in this class
            // both refer to the same object.
            return fullNumberConverter.CanProcessAttributeValue(forAttribute);
        }

        public void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, object value, IImportDataContext context, ImportLogger logger)
        {
            // Values of attributes the converter cannot handle are ignored.
            if (!selectedConverter.CanProcessAttributeValue(configurationElement.ImportAttribute)) { return; }
            selectedConverter.SetItemAttributeValue(onItem, configurationElement, value, context, logger);
        }

        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger)
        {
            return selectedConverter.ProcessItemAttributeValues(onItem, context, logger);
        }

        public void ClearItemAttributeValues()
        {
            selectedConverter.ClearItemAttributeValues();
        }
    }
}
