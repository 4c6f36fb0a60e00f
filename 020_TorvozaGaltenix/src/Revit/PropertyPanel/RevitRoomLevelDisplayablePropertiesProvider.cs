/*
 * This provider handles a room level linked to a Revit spatial element in the property panel.
 * Changes aimed at the Revit element are not applied when they arrive: SetExternalItemValue queues
 * them, and Save applies them in arrival order after creating the instance shared parameters for
 * the element's category. Before that, Save asks for confirmation when a changed level number
 * would affect rooms or child levels. It then runs the sync manager between the database item and
 * the Revit element. Finally, it persists the database item depending on room write permission and
 * the configured sync directions.
 */
using System;
using System.ComponentModel;

using AddIns.Frontend.WPF.DisplayablePropertyProviders;

using Domain;
using Domain.Services.Rooms;

using Frontend.WPF.Icons;

using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Concurrent;
using System.Linq;

using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using Frontend.WPF.Dialogs;
using ContextMenuItemViewModel = Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    using Language = Torvoza.Galtenix.Language.Language;
    class RevitRoomLevelDisplayablePropertiesProvider : LinkedRoomLevelDisplayablePropertiesProvider
    {
        private readonly IRoomLevelService roomLevelService;
        private readonly IUserPermission userPermission;
        private readonly ISyncDataManager<RoomLevel> syncer;

        /// <summary>
        /// Holds deferred base-class writes and is drained only by Save. Entries stay queued
        /// whenever Save returns before the drain loop.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();
        private readonly IDbItemPersister<RoomLevel> persister;

        public RevitRoomLevelDisplayablePropertiesProvider(IIconHelper iconHelper,
            IRoomLevelService roomLevelService, IRoomFunctionNameLocator nameLocator,
            IItemPropertyMapper<RoomLevel> propertyMapper, IDbItemMapperBuilder<RoomLevel> itemBuilder,
            IRoomLevelPropertyMapperSettings roomLevelPropertyMapperSettings, IUserPermission userPermission,
            RevitSpatialElementSyncManager<RoomLevel> syncer, ILinkedItemAttributeConfigurationProvider configProvider,
            ISyncDirectionIconFactory syncDirectionIconFactory, IDbItemPersister<RoomLevel> persister)
            : base(propertyMapper, itemBuilder, userPermission, nameLocator, iconHelper, roomLevelPropertyMapperSettings,
                syncDirectionIconFactory, configProvider)
        {
            this.syncer = syncer;
            this.roomLevelService = roomLevelService;
            this.userPermission = userPermission;
            this.persister = persister;
        }

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // Always reports success, because the real write happens later in Save. The lambda
            // captures the value and configuration element passed now.
            this.externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        public override bool Save()
        {
            // Without a RevitSpatialElement there is no category or document for the next step, so
            // Save returns false and the queued updates remain.
            if(!(this.ExternalItem is RevitSpatialElement target)) return false;
            this.Config.CreateInstanceSharedParameters(target.RevitElement.Category, target.RevitElement.Document);
            // Confirmation is requested only when the level's Number attribute has changed and the
            // service reports rooms or child levels under it. Declining returns false before any
            // queued update runs, so the pending values stay queued for the next Save.
            if (this.Item.GetAttribute(DbItemMapperManager.GetInstance<RoomLevel>().GetProperty<string>(l => l.Number)).HasChanged && roomLevelService.HasRoomsOrChildrenLevels(this.Item) &&
                new WpfUtilWrapper().Confirm(Language.GetLang("LANG_CONFIRM_RENAME_ROOM_LEVEL_CONFIRM"),
                    Language.GetLang("LANG_RENAME_LEVEL")) == false)
            {
                return false;
            }

            while(!this.externalItemUpdates.IsEmpty) if (this.externalItemUpdates.TryDequeue(out var action)) action.Invoke();

            // By this point the loop above has invoked every queued write in first-in, first-out
            // order, so the sync runs after all of them. Room write permission is passed as the
            // sync's permission flag.
            bool success = syncer.SyncItemData(this.Item, this.ExternalItem, this.userPermission.RoomRights.HasWritePermission(), false, false);
            // The database item is persisted only with write permission and when no element syncs
            // from Revit to the database (the sync has saved it then). Short-circuiting skips the
            // persist after a failed sync.
            if(this.userPermission.RoomRights.HasWritePermission())
                if(!this.Config.Elements.Any(x=>x.Direction == AttributeConfigurationElementDirection.ToGaltenix))
                    success = success && this.persister.Save(this.Item);
            return success;
        }
    }
}
