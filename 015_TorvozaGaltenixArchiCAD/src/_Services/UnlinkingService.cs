/*
 * Base for unlinking an ArchiCAD item from its Galtenix database item, where subclasses supply the
 * write expectation, the user's write right and the registry flag. Initialize works out once
 * whether unlinking should also write to Galtenix. Unlink checks CanUnlink and then hands the pair
 * to a new ACSyncManager built from the given configuration.
 */
using Desktop.Articles;
using Desktop.Common.Registry;
using Domain;
using Infrastructure.Caching;
using Infrastructure.ORM;
using Integration.Desktop;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Ninject;
using Integration.Concepts;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
	public abstract class UnlinkingService<TExternalItem, TDbItem> : IInitializable
        where TExternalItem : class, IExternalItem
        where TDbItem : DbParametricItem, IPermissionCheck, new()
	{
        private readonly Mediator scope;

		public abstract bool IsWriteToGaltenixExpected { get; }
		public abstract bool UserHasGaltenixWriteAccess { get; }
		public bool UpdateGaltenixData { get; set; }
		protected abstract string ExternalItemName { get; }
		protected abstract Registry.IKey RegKeyUpdateDbItemFlag { get; }
		protected IUserPermission CurrentUserPermission { get; }

        protected UnlinkingService(Mediator scope, IUserPermission currentUserPermission)
		{
			CurrentUserPermission = currentUserPermission;
			this.scope = scope;
		}

		public void Initialize()
		{
			// Initialize must run before Unlink, or UpdateGaltenixData keeps its default of false.
			// The registry is read only when both earlier checks are true.
			UpdateGaltenixData = IsWriteToGaltenixExpected && UserHasGaltenixWriteAccess && Registry.ReadBoolean(RegKeyUpdateDbItemFlag);
		}

		public bool CanUnlink(IAttributeConfigurationExtended config, TDbItem galtenixItem)
		{
			// Unlinking is allowed when both arguments are non-null and either the external key
			// attribute is writable or the item is writable for the current user. For example, a
			// read-only key on a read-only item returns false.
			return (galtenixItem is object)
				&& (config is object)
				&& (!config.ExternalAttributeKeyDefinition.IsReadOnly || !galtenixItem.IsReadOnly(CurrentUserPermission));
		}

		public void Unlink(TExternalItem externalItem, TDbItem galtenixItem, IAttributeConfigurationExtended config)
		{
			if (!CanUnlink(config, galtenixItem))
			{
				return;
			}

			GetSyncManager(config).Unlink(galtenixItem, externalItem, UpdateGaltenixData);
		}

        private ACSyncManager<TExternalItem, TDbItem> GetSyncManager(IAttributeConfigurationExtended config)
		{
			// A new sync manager is created on every call, so no state carries from one unlink to
			// the next.
			return new ACSyncManager<TExternalItem, TDbItem>(config);

		}
	}
}
