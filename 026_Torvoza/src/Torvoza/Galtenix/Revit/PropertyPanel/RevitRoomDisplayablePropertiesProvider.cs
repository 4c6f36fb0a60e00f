/*
 * Shows a Room linked to a Revit spatial element in the property panel and writes edits back on
 * Save. SetExternalItemValue does not change the element right away. It queues the change and
 * reports success. Save first creates the instance shared parameters, then replays the queue, runs
 * the base save, and re-syncs Room and element. If the user has room write rights and no attribute
 * is configured toward Galtenix, Save also persists the Room. The constructor adds the toolbar
 * buttons.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Common;
using Desktop.Rooms;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Ninject;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.PropertyPanel.Commands;
using Domain.Services.Rooms;
using Frontend.WPF.Icons;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    using Language = Languages.Language;
    internal class RevitRoomDisplayablePropertiesProvider : LinkedRoomDisplayablePropertiesProvider
    {
        private readonly IUserPermission userPermission;
        private readonly ISyncDataManager<Room> syncer;
        private readonly IDbItemPersister<Room> persister;

        /// <summary>
        /// Holds deferred writes to the external element. Entries are added by SetExternalItemValue
        /// and drained in FIFO order by Save.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

        public RevitRoomDisplayablePropertiesProvider(Mediator scope, IIconHelper iconHelper, IItemPropertyMapper<Room> roomPropertyMapper, IDbItemBuilder<Room> itemBuilder, IRoomDisplayablePropertyMapperSettings roomDisplayablePropertyMapperSettings, IUserPermission userPermission, IUserPreferenceService userPreferenceService, IRoomNameDescriptionService roomNameDescriptionService, IRoomDrawingNameService roomDrawingNameService, IMessageBoxService messageBox, Infrastructure.Units.IUnitTypeManager unitTypeManager, IItemCache itemCache, ILegacyDialog legacyDialog, RevitSpatialElementSyncManager<Room> syncer, ILinkedItemAttributeConfigurationProvider configProvider, ISyncDirectionIconFactory syncDirectionIconFactory, RoomPropertyPanelCommandProvider commandProvider, IDbItemPersister<Room> persister)
            : base(scope, iconHelper, roomPropertyMapper, itemBuilder, roomDisplayablePropertyMapperSettings, userPermission, userPreferenceService, roomNameDescriptionService, roomDrawingNameService, messageBox, unitTypeManager, itemCache, legacyDialog, syncDirectionIconFactory, configProvider)
        {
            this.userPermission = userPermission;
            this.syncer = syncer;
            this.persister = persister;

            // The buttons appear in this order: link, unlink, the Open dropdown built from the
            // command provider, and equipment in room.
            Buttons.Add(new Desktop.Common.Toolbar.Controls.ToolbarButtonViewModel(scope, commandProvider.LinkRoomCommand, "BigLinkIcon"));
            Buttons.Add(new Desktop.Common.Toolbar.Controls.ToolbarButtonViewModel(scope, commandProvider.UnlinkRoomCommand, "BigUnlinkIcon"));
            Buttons.Add(new Desktop.Common.Toolbar.Controls.ToolbarDropdownButtonViewModel(Language.GetLang("LANG_OPEN"), "GaltenixClientIcon", string.Empty, scope, commandProvider));
            Buttons.Add(new Desktop.Common.Toolbar.Controls.ToolbarButtonViewModel(scope, commandProvider.OpenEquipmentCommand, "OccurrenceInRoomIcon"));
        }

        /// <summary>
        /// For a spatial element this gives, for example, "Level: L1" when the element's level is
        /// named L1. Any other external item gives an empty subtitle.
        /// </summary>
        public override string SubTitle => ExternalItem is RevitSpatialElement rse ? $"Level: {rse.RevitElement.Level.Name}" : string.Empty;

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // The closure keeps value and configurationElement until Save runs it. The true return
            // only means the change was queued, and the result of the base call is discarded when
            // it runs.
            this.externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        #region Save
        /// <summary>
        /// Applies all changes to the current external item
        /// </summary>
        public override bool Save()
        {
            // Returning here leaves any queued updates in place for a later Save.
            if (!(this.ExternalItem is RevitSpatialElement rse))
                return false;

            // Create all neccesary instance shared parameters
            this.Config.CreateInstanceSharedParameters(rse.RevitElement.Category, rse.RevitElement.Document);

            // Apply external item changes
            while (!this.externalItemUpdates.IsEmpty)
            {
                // Updates run in the order they were set, so two edits to one parameter apply
                // oldest first. A failed TryDequeue only rechecks IsEmpty.
                if (this.externalItemUpdates.TryDequeue(out var update))
                    update();
            }

            // A failing base save returns false after the queued writes have already run, and the
            // re-sync is skipped.
            if (!base.Save())
                return false;

            // Re-sync item data
            var ok = this.syncer.SyncItemData(Item, ExternalItem, 
                userPermission.RoomRights.HasWritePermission(),
                false, false);

            // Because && short-circuits, a failed sync skips persister.Save. For example, if ok is
            // false, the Room is not saved. Any element with direction ToGaltenix also skips it.
            if (this.userPermission.RoomRights.HasWritePermission())
            {
                // Is there a configuration elements to sync back?
                if (!this.Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToGaltenix))
                {
                    // If not apply the negative changes
                    ok = ok && this.persister.Save(Item);
                }
            }
            // Returns true only if the sync succeeded and, when it ran, persister.Save succeeded
            // too.
            return ok;
        }
        #endregion
    }
}
