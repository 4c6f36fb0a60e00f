/*
 * Revit-side property provider for rooms linked to Revit spatial elements. The constructor adds
 * link, unlink, open and open-equipment buttons, all taken from the room command provider.
 * SetExternalItemValue queues writes to the element. Save creates instance shared parameters,
 * replays the queue, runs the base save and syncs through the injected spatial-element sync
 * manager. When the user has room write rights, Save may also persist the room. Permissions are
 * read from the injected user's RoomRights, not from the item.
 */
using System;
using System.Collections.Concurrent;
using Autodesk.Revit.DB;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Infrastructure.Preferences;
using Infrastructure.Units;
using Desktop.Common;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Frontend.WPF.Services;
using System.Linq;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.PropertyPanel.Commands;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel.PropertyProviders
{
    internal class RevitRoomDisplayablePropertiesProvider : LinkedRoomDisplayablePropertiesProvider
    {
        /// <summary>
        /// Pending writes to the spatial element, added by SetExternalItemValue and drained only in
        /// Save.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Injected once and reused for every save, held through its ISyncDataManager&lt;Room&gt;
        /// interface.
        /// </summary>
        private readonly ISyncDataManager<Room> syncer;
        private readonly IDbItemPersister<Room> persister;

        public RevitRoomDisplayablePropertiesProvider(
            Mediator scope,
            IIconHelper iconHelper,
            IItemPropertyMapper<Room> roomPropertyMapper,
            IDbItemMapperBuilder<Room> itemBuilder,
            IRoomPropertyMapperSettings roomPropertyMapperSettings,
            IUserPermission userPermission,
            IUserPreferenceService userPreferenceService,
            IRoomNameDescriptionService roomNameDescriptionService,
            IRoomDrawingNameService roomDrawingNameService,
            IMessageBoxService messageBox,
            IUnitTypeManager unitTypeManager,
            IItemCache itemCache,
            ILegacyDialog legacyDialog,
            RevitSpatialElementSyncManager<Room> syncer,
            ILinkedItemAttributeConfigurationProvider configProvider,
            ISyncDirectionIconFactory syncDirectionIconFactory,
            RoomPropertyPanelCommandProvider commandProvider,
            IDbItemPersister<Room> persister) : base(scope, iconHelper, roomPropertyMapper,
            itemBuilder, roomPropertyMapperSettings, userPermission, userPreferenceService,
            roomNameDescriptionService, roomDrawingNameService, messageBox, unitTypeManager,
            itemCache, legacyDialog, syncDirectionIconFactory, configProvider)
        {
            this.userPermission = userPermission;
            this.syncer = syncer;
            this.persister = persister;

            Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.LinkRoomCommand, string.Empty, "BigLinkIcon", "", CanExecuteThread.InUI));
            Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.UnlinkRoomCommand, string.Empty, "BigUnlinkIcon", "", CanExecuteThread.InUI));
            Buttons.Add(new ToolbarDropdownButtonViewModel(Language.Language.GetLang("LANG_OPEN"), string.Empty, "GaltenixClientIcon", string.Empty, scope, commandProvider, true, CanExecuteThread.InUI));
            Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.OpenEquipmentCommand, string.Empty, "OccurrenceInRoomIcon", "", CanExecuteThread.InUI));
        }

        /// <summary>
        /// Reads the element's Level on each access; for any other external item the subtitle is
        /// empty.
        /// </summary>
        public override string SubTitle => ExternalItem is RevitSpatialElement spatialElement ? "Level: " + spatialElement.RevitElement.Level.Name : string.Empty;

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // Returns true at once; the base call's own result is not used when the queue is
            // replayed in Save.
            externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        public override bool Save()
        {
            // Only RevitSpatialElement items can be saved; anything else returns false and leaves
            // the queue untouched.
            if (!(ExternalItem is RevitSpatialElement location))
            {
                return false;
            }

            Config.CreateInstanceSharedParameters(location.RevitElement.Category, location.RevitElement.Document);

            // Empties the queue in order before the base save, retrying whenever TryDequeue fails.
            while (!externalItemUpdates.IsEmpty)
            {
                if (externalItemUpdates.TryDequeue(out var func))
                {
                    func();
                }
            }

            // A failed base save returns false after the queued writes have already run.
            if (!base.Save())
            {
                return false;
            }

            // Room write rights serve as the sync flag and as the condition for persisting below.
            var hasSyncedItem = syncer.SyncItemData(Item, ExternalItem, userPermission.RoomRights.HasWritePermission());
            if (userPermission.RoomRights.HasWritePermission())
            {
                if (!Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ExternalItemToItem))
                {
                    // Force NumberCount to be saved in Galtenix, because it may not have been modified in
                    // Galtenix otherwise. Write permission is minimum permission level for updating NumberCount.
                    hasSyncedItem = hasSyncedItem && persister.Save(Item);
                }
            }
            // The persist step short-circuits. Example: with write rights and no
            // ExternalItemToItem elements, sync true and persist true return true, while sync
            // false returns false without calling the persister.
            return hasSyncedItem;
        }
    }
}
