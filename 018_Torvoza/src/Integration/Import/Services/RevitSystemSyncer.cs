/*
 * Routes sync and key-data calls for Revit systems to one sync manager per MEP discipline. Each
 * call checks that the external item is a RevitSystem of a discipline the config provider
 * supports. It then reuses, or lazily builds, a RevitSystemSyncManager from that discipline's
 * attribute configuration. Managers are cached for the life of the syncer, so each discipline's
 * configuration is fetched once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;

namespace Integration.Import.Services
{
	public class RevitSystemSyncer : ISyncDataManager, ICanWriteKeyData
	{
		private readonly ISystemConfigProvider configProvider;

		/// <summary>
		/// Filled only by SyncManagerFor; entries are never removed.
		/// </summary>
		private readonly Dictionary<Discipline, ISyncDataManager> managers = new Dictionary<Discipline, ISyncDataManager>();

		/// <exception cref="ArgumentNullException"><paramref name="configProvider"/> is <c>null</c>.</exception>
		public RevitSystemSyncer(ISystemConfigProvider configProvider)
		{
			if (configProvider == null)
				throw new ArgumentNullException("configProvider");

			this.configProvider = configProvider;
		}

		public bool WriteKeyData(IDbItem galtenixItem, IExternalItem externalItem, IEnumerable<IDbItem> duplicateDbItems = null, IEnumerable<IExternalItem> duplicateExternalItems = null)
		{
			// The cast relies on the per-discipline manager also implementing ICanWriteKeyData;
			// the same holds for Unlink.
			return ((ICanWriteKeyData)SyncManagerFor(externalItem)).WriteKeyData(galtenixItem, externalItem, duplicateDbItems, duplicateExternalItems);
		}

		public void Unlink(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix)
		{
			((ICanWriteKeyData)SyncManagerFor(externalItem)).Unlink(galtenixItem, externalItem, updateGaltenix);
		}

		public bool SyncItemData(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem)
		{
			return SyncManagerFor(externalItem).SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, newExternalItem);
		}

		private ISyncDataManager SyncManagerFor(IExternalItem externalItem)
		{
			var revitSystem = externalItem as RevitSystem;

			if (revitSystem == null)
				throw new ArgumentException(string.Format("Applying this method to other types than \"{0}\" is not permitted.", typeof(RevitSystem).Name), "externalItem");

			// The type is checked before the discipline, so a non-system item fails with
			// ArgumentException before the supported disciplines are read.
			if (!configProvider.SupportedDisciplines.Contains(revitSystem.Discipline))
				throw new ApplicationException(string.Format("Unable to synchronize a system of \"{0}\" discipline.", revitSystem.Discipline));

			ISyncDataManager syncManager = managers.ContainsKey(revitSystem.Discipline) ? managers[revitSystem.Discipline] : null;

			// The first system of a discipline builds and stores a manager; later systems of that
			// discipline get the same instance.
			if (syncManager == null)
			{
				syncManager = new RevitSystemSyncManager(configProvider.GetApplicableTo(revitSystem.Discipline));

				managers.Add(revitSystem.Discipline, syncManager);
			}

			return syncManager;
		}
	}
}
