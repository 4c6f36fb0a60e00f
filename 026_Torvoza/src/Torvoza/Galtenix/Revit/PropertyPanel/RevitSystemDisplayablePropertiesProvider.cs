/*
 * Shows and saves GALTENIX system properties for a linked Revit system element. Values meant for
 * the Revit side are not written at once: SetExternalItemValue queues each one. Save first creates
 * any missing instance shared parameters on the element's category. It then replays the queue and
 * saves the internal item through the base class. Only after that does it sync the stored system
 * with the Revit element, using the configuration that applies to the element's discipline.
 */
using System.Collections.Concurrent;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Common.Property;
using Desktop.Systems.PropertyPane;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components.Loading;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using System.Windows;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    /// <summary>
    /// Default displayable properties provided for GALTENIX systems in Revit.
    /// </summary>
    internal class RevitSystemDisplayablePropertiesProvider : LinkedSystemDisplayablePropertiesProvider
    {
        private readonly IUserPermission userPermission;
        private readonly IDbItemPersister<Domain.System> persister;
        private readonly ISystemConfigProvider systemConfigProvider;
        /// <summary>
        /// Deferred writes to the Revit element, drained only by Save. If Save returns early
        /// because the external item is not a Revit system, the entries stay queued.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

        /// <summary>
        /// The inner provider, mapper, builder, icon factory and config provider go to the base
        /// class. Permission, persister and system config are kept for the sync step in Save.
        /// </summary>
        public RevitSystemDisplayablePropertiesProvider(SystemDisplayablePropertiesProvider innerDisplayablePropertiesProvider, IItemPropertyMapper<Domain.System> propertyMapper, IDbItemBuilder<Domain.System> itemBuilder, IUserPermission userPermission, IDbItemPersister<Domain.System> persister, ISystemConfigProvider systemConfigProvider, ISyncDirectionIconFactory syncDirectionIconFactory, ILinkedItemAttributeConfigurationProvider configProvider)
            : base(innerDisplayablePropertiesProvider, propertyMapper, itemBuilder, syncDirectionIconFactory, configProvider)
        {
            this.userPermission = userPermission;
            this.persister = persister;
            this.systemConfigProvider = systemConfigProvider;
        }

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // store entry into the queue to be used against the external item when saving of GALTENIX item
            // is done
            this.externalItemUpdates.Enqueue(() =>
            {
                // Runs only when Save drains the queue. The result of the base write is discarded.
                base.SetExternalItemValue(value, configurationElement);
            });

            // Returns true even though nothing has been written yet. A problem with the write can
            // only appear during Save.
            return true;
        }

        public override bool Save()
        {
            var revitSystem = ExternalItem as RevitSystem;

            if (revitSystem == null)
            {
                // Nothing is written and no parameters are created when the external item is not a
                // Revit system.
                return false;
            }

            // create missing parameters
            RevitUtilsExtensions.CreateInstanceSharedParameters(Config, revitSystem.RevitElement.Category, revitSystem.RevitElement.Document);

            // Queued writes apply in the order they were added. Two edits of the same value
            // therefore end with the later one.
            while (!this.externalItemUpdates.IsEmpty)
            {
                if (this.externalItemUpdates.TryDequeue(out var doneUpdate))
                {
                    doneUpdate();
                }
            }

            // persist internal GALTENIX item first
            if (base.Save() == false)
            {
                // At this point the queued values have already been written to the Revit element,
                // but no sync takes place.
                return false;
            }

            // after base.Save() the item is synchronized with the external Revit element
            var syncManager = new RevitSystemSyncManager(this.systemConfigProvider.GetApplicableTo(revitSystem.Discipline));
            // Wraps the saved item together with the permission, persister and builder, so the
            // sync manager can store the system itself.
            var syncItem = new SystemSyncItem(Item, this.userPermission, this.persister, this.ItemBuilder);
            // The sync result is returned as-is. No separate persister save follows in this
            // method.
            return syncManager.SyncItemData(syncItem, ExternalItem, true, false, false);
        }
    }
}
