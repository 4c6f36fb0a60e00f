/*
 * Adapts the shared linked-room property panel to ArchiCAD. It fills the toolbar with six buttons
 * for syncing, linking, unlinking, opening, showing equipment and opening RDS, and sends saves to
 * the injected ILinkedRoomSaver. Save works only when the external item is an AcZoneItem. The room
 * saver is reached only after the base save succeeds, so the saver never sees an item the base
 * save rejected.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Domain;
using Domain.Services;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Icons;
using Frontend.WPF.Services;
using Desktop.Common;
using Desktop.Common.Toolbar.Controls;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

using Language = Languages.Language;

public class AcLinkedRoomDisplayablePropertiesProvider : LinkedRoomDisplayablePropertiesProvider
{
    /// <summary>
    /// Given the room, its zone external item and Config as the last step of Save.
    /// </summary>
    private readonly ILinkedRoomSaver roomSaver;

    public AcLinkedRoomDisplayablePropertiesProvider(
        Mediator scope,
        IIconHelper iconHelper,
        IItemPropertyMapper<Room> roomPropertyMapper,
        IDbItemBuilder<Room> itemBuilder,
        IRoomDisplayablePropertyMapperSettings roomDisplayablePropertyMapperSettings,
        IUserPermission userPermission,
        IUserPreferenceService userPreferenceService,
        IRoomNameDescriptionService roomNameDescriptionService,
        IRoomDrawingNameService roomDrawingNameService,
        IMessageBoxService messageBox,
        IUnitTypeManager unitTypeManager,
        IItemCache itemCache,
        ILegacyDialog legacyDialog,
        ISyncDirectionIconFactory syncDirectionIconFactory,
        RoomPropertyPanelCommandProvider commandProvider,
        ILinkedRoomSaver roomSaver,
        ILinkedItemAttributeConfigurationProvider configProvider) : base(
        scope,
        iconHelper,
        roomPropertyMapper,
        itemBuilder,
        roomDisplayablePropertyMapperSettings,
        userPermission,
        userPreferenceService,
        roomNameDescriptionService,
        roomDrawingNameService,
        messageBox,
        unitTypeManager,
        itemCache,
        legacyDialog,
        syncDirectionIconFactory,
        configProvider)
    {
        this.roomSaver = roomSaver;

        // Buttons go into the list in this order: sync, link, unlink, open dropdown, show
        // equipment, RDS; every plain button is built with CanExecuteThread.AfterCanExecuteUpdated
        // and an empty text argument.
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.SyncRoomCommand, "SynchronizeFullIcon", "", CanExecuteThread.AfterCanExecuteUpdated));
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.LinkToRoomCommand, "BigLinkIcon", "", CanExecuteThread.AfterCanExecuteUpdated));
        // The unlink button is the only one here given a localized Title.
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.UnlinkRoomCommand, "BigUnlinkIcon", "", CanExecuteThread.AfterCanExecuteUpdated) { Title = Language.GetLang("LANG_UNLINK") });
        Buttons.Add(new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_OPEN"), "GaltenixClientIcon", string.Empty, scope, commandProvider));
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.ShowEquipmentCommand, "OccurrenceInRoomIcon", "", CanExecuteThread.AfterCanExecuteUpdated));
        Buttons.Add(new ToolbarButtonViewModel(scope, commandProvider.OpenRdsCommand, "RdsIcon", "", CanExecuteThread.AfterCanExecuteUpdated));
    }

    /// <summary>
    /// Always an empty string, unlike the article and occurrence providers, whose subtitle is null.
    /// </summary>
    public override string SubTitle => string.Empty;

    public override bool Save()
    {
        // A null or non-zone external item fails before the base save runs, so nothing is saved at
        // all.
        if (ExternalItem is not AcZoneItem)
        {
            return false;
        }
        if (base.Save() == false)
        {
            return false;
        }
        return roomSaver.Save(Item, ExternalItem, Config);
    }
}
