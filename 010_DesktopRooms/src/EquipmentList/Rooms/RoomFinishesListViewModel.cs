/*
 * Defines a distinct view model type for finishes lists that adds no behavior to the room
 * equipment list view model, so finishes and standard lists can be requested as separate types
 * while sharing the same code. The host creates it only for list types marked as finishes types
 * and pairs it with the finishes list view. It then uses it through its base type for loading,
 * saving and activation.
 */
using System;
using Desktop.Common.ChangeList;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Dialogs;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Finishes;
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

namespace Desktop.Rooms.EquipmentList.Rooms
{
    public class RoomFinishesListViewModel : RoomEquipmentListViewModel
    {
        /// <summary>
        /// Takes the same dependencies as its base and forwards every one unchanged; adding a
        /// dependency to the base means adding it here too.
        /// </summary>
        public RoomFinishesListViewModel(Mediator scope,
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
            HasAtLeastLimitedEquipmentPermission permissionCheck,
            IDbItemBuilder<RoomTemplate> roomTemplateBuilder,
            ICommandFactory commandFactory,
            Func<ChangeListViewModel> newChangeListVM,
            IMessenger messenger,
            IDbItemBuilderFactory mapperBuilderFactory,
            IOccurrencePropertyMapper occurrencePropertyMapper,
            IMessageBoxService messageBoxService,
            IProductDialogStarter productDialogStarter)
            : base(scope, occurrences, equipmentTypes, groupProvider, addOccurrenceDialogService, changeListService, menuItemsProvider, dialogService, columnProvider, rowFactory, articleReloader, permissionCheck, roomTemplateBuilder, commandFactory, newChangeListVM, messenger, mapperBuilderFactory, occurrencePropertyMapper, messageBoxService, productDialogStarter)
        { }
    }
}
