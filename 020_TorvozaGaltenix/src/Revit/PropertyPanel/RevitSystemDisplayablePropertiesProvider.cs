/*
 * Provides properties for a system linked to a Revit element and holds back writes to that element
 * until Save. SetExternalItemValue only queues the base write and reports success. Save requires a
 * RevitSystem and creates instance shared parameters for the element's category and document. It
 * then replays the queued writes in FIFO order and runs the base save. Finally it syncs the item
 * through a RevitSystemSyncManager built from the config for the system's discipline.
 */
using System;
using System.Collections.Concurrent;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Systems.PropertyPane;
using Domain;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components.Loading;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
	internal class RevitSystemDisplayablePropertiesProvider : LinkedSystemDisplayablePropertiesProvider
	{
		private readonly IUserPermission userPermission;
		private readonly IDbItemPersister<Domain.System> persister;
		private readonly ISystemConfigProvider systemConfigProvider;
		/// <summary>
		/// Holds deferred base writes. The queue is drained only in Save, so values set without a
		/// successful call to Save stay queued.
		/// </summary>
		private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

		public RevitSystemDisplayablePropertiesProvider(
			SystemDisplayablePropertiesProvider innerDisplayablePropertiesProvider,
			IItemPropertyMapper<Domain.System> propertyMapper,
			IDbItemMapperBuilder<Domain.System> itemBuilder,
			IUserPermission userPermission,
			IDbItemPersister<Domain.System> persister,
			ISystemConfigProvider systemConfigProvider,
			ISyncDirectionIconFactory syncDirectionIconFactory,
			ILinkedItemAttributeConfigurationProvider configProvider)
			:
			base(innerDisplayablePropertiesProvider, propertyMapper, itemBuilder, syncDirectionIconFactory, configProvider)
		{
			this.userPermission = userPermission;
			this.persister = persister;
			this.systemConfigProvider = systemConfigProvider;
		}

		public override bool SetExternalItemValue(
			ElementValue value,
			IAttributeConfigurationElement configurationElement)
		{
			externalItemUpdates.Enqueue(
				() => base.SetExternalItemValue(value, configurationElement));
			// Success is reported before anything is written. When the call is replayed, the bool
			// returned by the base call is not used.
			return true;
		}

		public override bool Save()
		{
			// Any other external item returns false before any queued write runs, which leaves the
			// queue untouched.
			if (!(ExternalItem is RevitSystem ri)) return false;
			// Runs before the queued writes are replayed, so the parameters are created first.
			RevitUtilsExtensions.CreateInstanceSharedParameters(Config, ri.RevitElement.Category, ri.RevitElement.Document);

			// TryDequeue can fail under concurrent access, so the loop keeps checking IsEmpty
			// rather than counting calls.
			while (!externalItemUpdates.IsEmpty)
			{
				if (externalItemUpdates.TryDequeue(out Action call))
					call();
			}

			// When the base save fails, no sync with the system manager takes place.
			if (!base.Save()) return false;

			var syncProvider = new RevitSystemSyncManager(systemConfigProvider.GetApplicableTo(ri.Discipline));

			var syncItem = new SystemSyncItem(Item, userPermission, persister, ItemBuilder);
			return syncProvider.SyncItemData(syncItem, ExternalItem);
		}
	}
}
