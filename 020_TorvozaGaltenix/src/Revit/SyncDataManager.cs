/*
 * Syncs one planned database item with a set of Revit instances by delegating to a
 * SyncManagerBase. Before that, it makes sure the attribute configuration's instance shared
 * parameters exist for the category of the first editable instance. Handled categories are
 * remembered, so each category is set up at most once over this object's lifetime.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.ORM;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Integration.Concepts;
using Integration.Desktop;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit
{
    public class SyncDataManager<TPlannedOccurrence> : ICanSyncData<TPlannedOccurrence, RevitInstance> where TPlannedOccurrence : IParametricItem
    {
        private readonly IAttributeConfiguration configuration;
        private readonly SyncManagerBase<RevitInstance, TPlannedOccurrence> syncManager;
        private readonly bool updateDbItemData;
        /// <summary>
        /// Grows for the life of this instance; lookups rely on Category's equality.
        /// </summary>
        private readonly List<Category> categoryTypeParametersCreated = new List<Category>();

        public SyncDataManager(IAttributeConfiguration configuration, SyncManagerBase<RevitInstance, TPlannedOccurrence> syncManager, bool updateDbItemData)
        {
            this.configuration = configuration;
            this.syncManager = syncManager;
            this.updateDbItemData = updateDbItemData;
        }

        public SyncDataResultContainer SyncData(TPlannedOccurrence dbItem, IEnumerable<RevitInstance> modelItems, IEnumerable<IAttributeConfigurationElement> configurationElements = null)
        {
            // Avoids copying or re-enumerating when the caller already passed an array.
            var revitElements = modelItems as RevitInstance[] ?? modelItems.ToArray();
            // Only the first editable instance's category is prepared; when no instance is
            // editable, parameter creation is skipped entirely.
            var el = revitElements.Where(x => x.IsEditable).Select(x => x.RevitElement).FirstOrDefault();
            if (el != null) EnsureSharedParametesAreCreated(el);

            var result = new SyncDataResultContainer();

            // The sync manager fills the result container, which is then returned.
            this.syncManager.SyncItemData(dbItem, null, revitElements, this.updateDbItemData, false, false, result, configurationElements);
            return result;
        }

        private void EnsureSharedParametesAreCreated(Autodesk.Revit.DB.Element element)
        {
            var category = element.Category;

            if (this.categoryTypeParametersCreated.Contains(category)) return;
            this.configuration.CreateInstanceSharedParameters(category, element.Document);
            this.categoryTypeParametersCreated.Add(category);
        }
    }
}
