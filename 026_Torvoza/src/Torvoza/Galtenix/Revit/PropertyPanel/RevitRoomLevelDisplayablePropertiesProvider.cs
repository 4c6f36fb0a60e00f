/*
 * Shows a RoomLevel linked to a Revit spatial element and writes edits back on Save. External
 * value changes are queued by SetExternalItemValue and replayed inside Save. A renumbered level
 * that still has rooms or child levels needs the user's confirmation. Save then re-syncs the
 * RoomLevel with the element. With room write rights and no attribute directed toward Galtenix, it
 * saves through the persister. Save does not call base.Save, so the only persistence is that
 * persister call.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Domain;
using Domain.Services.Rooms;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Icons;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Ninject;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    using Language = Languages.Language;
    internal class RevitRoomLevelDisplayablePropertiesProvider : LinkedRoomLevelDisplayablePropertiesProvider
    {
        private readonly IRoomLevelService roomLevelService;
        private readonly IUserPermission userPermission;
        private readonly ISyncDataManager<RoomLevel> syncer;
        private readonly IDbItemPersister<RoomLevel> persister;

        /// <summary>
        /// Holds deferred element writes in the order they were made. Only Save drains it.
        /// </summary>
        private readonly ConcurrentQueue<Action> externalItemUpdates = new ConcurrentQueue<Action>();

        public RevitRoomLevelDisplayablePropertiesProvider(IIconHelper iconHelper, IRoomLevelService roomLevelService, IRoomFunctionNameLocator nameLocator, IItemPropertyMapper<RoomLevel> propertyMapper, IDbItemBuilder<RoomLevel> itemBuilder, IRoomLevelDisplayablePropertyMapperSettings roomLevelPropertyMapperSettings, IUserPermission userPermission, RevitSpatialElementSyncManager<RoomLevel> syncer, ILinkedItemAttributeConfigurationProvider configProvider, ISyncDirectionIconFactory syncDirectionIconFactory, IDbItemPersister<RoomLevel> persister)
            : base(propertyMapper, itemBuilder, userPermission, nameLocator, iconHelper, roomLevelPropertyMapperSettings, syncDirectionIconFactory, configProvider)
        {
            this.syncer = syncer;
            this.roomLevelService = roomLevelService;
            this.userPermission = userPermission;
            this.persister = persister;
        }

        public override bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement)
        {
            // The queued call runs later inside Save. Returning true only reports the queueing.
            this.externalItemUpdates.Enqueue(() => base.SetExternalItemValue(value, configurationElement));
            return true;
        }

        public override bool Save()
        {
            // A non-spatial external item returns false and keeps the queue intact.
            if (!(this.ExternalItem is RevitSpatialElement rse))
                return false;

            // Create all neccesary instance shared parameters
            this.Config.CreateInstanceSharedParameters(rse.RevitElement.Category, rse.RevitElement.Document);

            // This is the mapper's descriptor for RoomLevel.Number. The next line uses it to check
            // whether the number was edited.
            var pd = DbItemMapperManager.GetInstance<RoomLevel>().GetProperty<string>(l => l.Number);

            if (this.Item.GetAttribute(pd).HasChanged)
            {
                // The prompt appears only when the number changed and the level has rooms or child
                // levels. If the user declines, Save returns false before any queued write runs,
                // so the element stays unchanged.
                if (this.roomLevelService.HasRoomsOrChildrenLevels(Item) &&
                    !new WpfUtilWrapper().Confirm(Language.GetLang("LANG_CONFIRM_RENAME_ROOM_LEVEL_CONFIRM"),
                        Language.GetLang("LANG_RENAME_LEVEL")))
                    return false;
            }

            // Apply external item changes
            while (!this.externalItemUpdates.IsEmpty)
            {
                // Drains the queue in FIFO order. Writes queued during the drain also run.
                if (this.externalItemUpdates.TryDequeue(out var update))
                    update();
            }

            // Re-sync item data
            var ok = this.syncer.SyncItemData(Item, ExternalItem, userPermission.RoomRights.HasWritePermission(), false, false);

            // Saves only with room write rights and no element directed ToGaltenix. Because of &&,
            // a false sync result skips persister.Save.
            if (this.userPermission.RoomRights.HasWritePermission())
            {
                // Is there a configuration elements to sync back?
                if (!this.Config.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToGaltenix))
                {
                    // If not apply the negative changes
                    ok = ok && this.persister.Save(Item);
                }
            }
            return ok;
        }
    }
}
