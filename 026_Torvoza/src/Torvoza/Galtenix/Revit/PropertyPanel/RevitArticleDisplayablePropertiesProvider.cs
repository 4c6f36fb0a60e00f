using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Articles.PropertyPane;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Managers;
using Desktop.Common.Property;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    /// <summary>
    /// Default displayable properties provided for GALTENIX articles in Revit.
    /// </summary>
    internal class RevitArticleDisplayablePropertiesProvider : LinkedArticleDisplayablePropertiesProvider
    {
        private readonly ILinkedItemAttributeConfigurationProvider configProvider;
        private readonly IDbItemPersister<Article> persister;
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

        /// <summary>
        /// Initializes a new instance of the RevitArticleDisplayablePropertiesProvider class.
        /// </summary>
        public RevitArticleDisplayablePropertiesProvider(
            Mediator scope,
            IIconHelper iconHelper,
            IItemPropertyMapper<Article> articlePropertyMapper,
            IDbItemBuilder<Article> itemBuilder,
            IArticleDisplayablePropertyMapperSettings articlePropertyMapperSettings,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IUserPermission userPermission,
            IItemCache itemCache,
            ILegacyDialog legacyDialog,
            SaveDefaultProduct defaultProduct,
            SetSubAsProperty setSubAsProperty,
            ICommandFactory commandFactory,
            ILinkedItemAttributeConfigurationProvider configProvider,
            ILinkInstanceCommand linkInstanceListener,
            ISyncDirectionIconFactory syncDirectionIconFactory,
            IDbItemPersister<Article> persister)
            : base(
                  scope,
                  iconHelper,
                  articlePropertyMapper,
                  itemBuilder,
                  articlePropertyMapperSettings,
                  articleLevelInheritedPropertiesManager,
                  userPermission,
                  itemCache,
                  legacyDialog,
                  defaultProduct,
                  setSubAsProperty,
                  commandFactory,
                  configProvider,
                  syncDirectionIconFactory,
                  linkInstanceListener)
        {
            this.configProvider = configProvider;
            this.persister = persister;
        }

        /// <summary>
        /// Gets the subordinary title of the article
        /// </summary>
        /// <value>The subtitle.</value>
        public override string SubTitle
        {
            get
            {
                if (this.ExternalItem is RevitElementType type)
                {
                    return type.Label;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Queues the given value to be set on the external item.
        /// The queued values are applied when saving.
        /// </summary>
        /// <param name="value">The element value to set.</param>
        /// <param name="configurationElement">the configuration element</param>
        /// <returns>
        /// True if successful.
        /// </returns>
        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // store entry into the queue to be used against the external item when saving of GALTENIX item
            // is done
            this.externalItemUpdates.Enqueue(() =>
                {
                    base.SetExternalItemValue(value, configurationElement);
                });

            return true;
        }

        /// <summary>
        /// Save the parameters into the external object.
        /// </summary>
        /// <returns>True if sucessful.</returns>
        public override bool Save()
        {
            var item = this.ExternalItem as IRevitExternalItem;
            if (item == null)
            {
                return false;
            }

            // Articles map to Revit element types, so type parameters are created rather than
            // instance parameters.
            RevitUtilsExtensions.CreateTypeSharedParameters(this.Config, item.Element.Category, item.Element.Document);

            // Queued writes run only after the type parameters exist; each runs once, as it is
            // removed from the queue.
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
                return false;
            }

            // after base.Save() the item is synchronized with the external Revit element type
            var syncManager = new RevitElementTypeSyncManager(this.configProvider.GetAttributeConfigurationForItem(this.LinkedItem));
            // Here the flag is write permission, whereas occurrences use limited permission.
            var result = syncManager.SyncItemData(this.Item, ExternalItem, this.Item.UserPermission.HasWritePermission(), false, false);
            if (this.Item.UserPermission.HasWritePermission())
            {
                // With write permission and no element that updates the external item, the item is
                // saved explicitly; a failed sync skips that save.
                if (!this.Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToExternalApplication))
                {
                    result = result && this.persister.Save(this.Item);
                }
            }
            return result;
        }
    }
}
