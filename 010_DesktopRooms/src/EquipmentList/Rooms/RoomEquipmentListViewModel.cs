/*
 * Room-specific equipment list view model that adds a locked-template notice on top of the shared
 * base. ShowMessage is true only when a room equipment type is loaded and its status is Locked.
 * Load defers to the base, then raises change notifications for ShowMessage and Message so bound
 * views re-read both after a room and list type are loaded.
 */
using Desktop.Common.ChangeList;
using Desktop.Common.Commands;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.EquipmentList.Rooms;
using Desktop.Rooms.EquipmentList.Shared;
using Desktop.Rooms.RoomDialog;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Languages;
using System;
using System.Linq.Expressions;
using System.Windows;

namespace Desktop.Rooms.EquipmentList.Rooms
{
  public class RoomEquipmentListViewModel : RoomEquipmentListViewModelBase
  {
    /// <summary>
    /// Adds no state of its own; every dependency is passed unchanged to the base class.
    /// </summary>
    public RoomEquipmentListViewModel(
      Mediator scope,
      IRoomOccurrences<Occurrence> occurrences,
      IRoomEquipmentTypeCache equipmentTypes, 
      IEquipmentListCategoryGroupProvider groupProvider,
      IAddOccurrenceDialogService addOccurrenceDialogService,
      IChangeListService changeListService,
      IEquipmentListMenuItemsProvider menuItemsProvider,
      IDialogService dialogService,
      IColumnProvider columnProvider,
      OccurrenceVmFactory rowFactory,
      IArticleReloader articleReloader,
      Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission permissionCheck,
      IDbItemBuilder<RoomTemplate> roomTemplateBuilder,
      ICommandFactory commandFactory,
      Func<ChangeListViewModel> newChangeListVm, IMessenger messenger, IDbItemBuilderFactory mapperBuilderFactory, 
      IOccurrencePropertyMapper occurrencePropertyMapper, 
      IMessageBoxService messageBoxService, 
      Desktop.Common.Dialogs.IProductDialogStarter productDialogStarter) : 
      base(scope, occurrences, equipmentTypes, groupProvider, addOccurrenceDialogService, changeListService, 
        menuItemsProvider, dialogService, columnProvider, rowFactory, articleReloader, permissionCheck, 
        roomTemplateBuilder, commandFactory, newChangeListVm, messenger, mapperBuilderFactory, occurrencePropertyMapper, 
        messageBoxService, productDialogStarter)
    {
    }

    /// <summary>
    /// False whenever no RoomEquipmentType is set, so the notice stays hidden until a loaded room's
    /// equipment type is locked.
    /// </summary>
    public bool ShowMessage => RoomEquipmentType != null && RoomEquipmentType.EquipmentStatus == EquipmentStatus.Locked;

    public string Message => Language.GetLang("LANG_SELECTED_ROOM_HAVE_ITEM_LIST_FROM_TEMPLATE");

    public override void Load(Room roomToLoad, EquipmentListType equipmentListTypeToLoad)
    {
      base.Load(roomToLoad, equipmentListTypeToLoad);
      // Both properties are computed without setters, so without these notifications the view
      // would keep the values from before the load.
      Notify(() => ShowMessage);
      Notify(() => Message);
    }
  }
}
