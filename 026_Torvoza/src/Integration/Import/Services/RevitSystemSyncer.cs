/*
 * Routes sync operations for Revit systems to one sync manager per MEP discipline. Each sync call
 * first checks that the external item is a RevitSystem of a supported discipline, then forwards to
 * the manager for that discipline. That manager is created on first use from the discipline's
 * attribute configuration and reused afterwards. The config provider decides both which
 * disciplines are accepted and which configuration each manager gets.
 */
namespace Integration.Import.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Integration.Components.Loading;
    using Integration.Concepts;
    using Integration.Concepts.Model;
    using Integration.Concepts.Syncing;
    using Integration.Desktop;
    using Torvoza.Galtenix.Addins;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
    using Integration.Components.Concepts;

    public class RevitSystemSyncer : ISyncDataManager<SystemSyncItem>, ICanWriteKeyData<SystemSyncItem>
    {
        private readonly ISystemConfigProvider configProvider;
        /// <summary>
        /// Cache of managers keyed by discipline, filled lazily by SyncManagerFor and kept for the
        /// lifetime of this syncer.
        /// </summary>
        private readonly Dictionary<Discipline, RevitSystemSyncManager> managers = new Dictionary<Discipline, RevitSystemSyncManager>();

        public RevitSystemSyncer(ISystemConfigProvider configProvider)
        {
            if (configProvider == null) throw new ArgumentNullException("configProvider");
            this.configProvider = configProvider;
        }

        public bool WriteKeyData(SystemSyncItem galtenixItem, IExternalItem externalItem, IEnumerable<SystemSyncItem> duplicateDbItems = null, IEnumerable<IExternalItem> duplicateExternalItems = null)
        {
            return SyncManagerFor(externalItem).WriteKeyData(galtenixItem, externalItem, duplicateDbItems, duplicateExternalItems);
        }

        public void Unlink(SystemSyncItem galtenixItem, IExternalItem externalItem, bool updateGaltenix)
        {
            SyncManagerFor(externalItem).Unlink(galtenixItem, externalItem, updateGaltenix);
        }

        public bool SyncItemData(SystemSyncItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem)
        {
            return SyncManagerFor(externalItem).SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, newExternalItem);
        }

        public IAttributeConfigurationExtended ConfigurationFor(IExternalItem externalItem)
        {
            // This reads the configuration directly and skips SyncManagerFor's checks. A
            // non-RevitSystem item fails at the cast, and an unsupported discipline gets whatever
            // GetApplicableTo does for it.
            return this.configProvider.GetApplicableTo(((RevitSystem)externalItem).Discipline);
        }

        private RevitSystemSyncManager SyncManagerFor(IExternalItem externalItem)
        {
            var revitSystem = externalItem as RevitSystem;
            if (revitSystem == null)
            {
                var action = string.Format("Applying this method to other types than \"{0}\" is not permitted.", typeof(RevitSystem).Name);
                throw new ArgumentException(action, "externalItem");
            }

            // Checked before the cache lookup, so an unsupported discipline is rejected with a
            // message naming it before any manager is built.
            if (!this.configProvider.SupportedDisciplines.Contains(revitSystem.Discipline))
            {
                throw new ApplicationException(string.Format("Unable to synchronize a system of \"{0}\" discipline.", revitSystem.Discipline));
            }

            var manager = managers.ContainsKey(revitSystem.Discipline) ? managers[revitSystem.Discipline] : null;
            if (manager == null)
            {
                // The configuration is looked up only when the first item of a discipline arrives;
                // later items of that discipline reuse this manager.
                manager = new RevitSystemSyncManager(this.configProvider.GetApplicableTo(revitSystem.Discipline));
                managers.Add(revitSystem.Discipline, manager);
            }

            return manager;
        }
    }
}
