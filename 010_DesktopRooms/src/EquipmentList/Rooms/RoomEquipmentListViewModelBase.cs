/*
 * Provides shared behavior for room equipment list view models over Occurrence rows in a Room. It
 * loads the room's occurrences with the current columns plus one extra property, and opens the
 * room template's dialog on its equipment list tab. It also opens a product dialog for the
 * selected occurrence. Column filtering is switched off for these lists. Opening a product is
 * allowed only when every selected occurrence has a product id above zero, and the dialog also
 * receives the other listed occurrences that have a product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.ChangeList;
using Desktop.Common.Dialogs;
using Desktop.Common.Events;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.EquipmentList.Shared;
using Desktop.Rooms.RoomDialog;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Rooms.EquipmentList.Rooms
{
    public abstract class RoomEquipmentListViewModelBase : EquipmentListViewModelBase<Occurrence, Room>, ICanOpenProduct
    {
        private readonly IDbItemBuilder<RoomTemplate> roomTemplateBuilder;
        private readonly IDbItemBuilderFactory mapperBuilderFactory;
        private readonly IOccurrencePropertyMapper occurrencePropertyMapper;
        private readonly IProductDialogStarter productDialogStarter;

        protected RoomEquipmentListViewModelBase(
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
            HasAtLeastLimitedEquipmentPermission permissionCheck,
            IDbItemBuilder<RoomTemplate> roomTemplateBuilder,
            ICommandFactory commandFactory,
            Func<ChangeListViewModel> newChangeListVM,
            IMessenger messenger,
            IDbItemBuilderFactory mapperBuilderFactory,
            IOccurrencePropertyMapper occurrencePropertyMapper,
            IMessageBoxService messageBoxService,
            IProductDialogStarter productDialogStarter)
            : base(scope, occurrences, equipmentTypes, groupProvider, addOccurrenceDialogService, changeListService, menuItemsProvider, dialogService, columnProvider, rowFactory, articleReloader, commandFactory, permissionCheck, newChangeListVM, messageBoxService, messenger)
        {
            this.roomTemplateBuilder = roomTemplateBuilder;
            this.mapperBuilderFactory = mapperBuilderFactory;
            this.occurrencePropertyMapper = occurrencePropertyMapper;
            this.productDialogStarter = productDialogStarter;

            AllowColumnFiltering = false;
        }

        /// <summary>
        /// Each read of this property builds a new DelegateCommand bound to the two methods below.
        /// </summary>
        public ICommand OpenProductCommand => new DelegateCommand(OpenProductDialog, CanOpenProductDialog);

        protected override IEnumerable<IOccurrenceViewModel<Occurrence>> CreateOccurrenceListForRoom()
        {
            // ToList copies the provider's current definitions, so adding the extra property below
            // leaves the provider's own list unchanged.
            var columns = ColumnProvider.CurrentColumnAttributeDefinitions.ToList();
            columns.Add(this.occurrencePropertyMapper.MemberInNumberOfSystemsProperty);

            // Nulls returned by the provider are dropped before the rows reach the base class.
            return OccurrenceProvider.GetAllForRoom(this.Room, this.EquipmentListType, columns).IgnoreNulls();
        }

        protected override void OpenRoomTemplate(RoomEquipmentType currentRoomEquipmentType)
        {
            // The template is loaded by id only when not yet attached, and is then kept on the
            // room equipment type so later calls skip the lookup. If no template exists for the
            // id, nothing is opened or refreshed.
            if (currentRoomEquipmentType.RoomTemplate == null)
            {
                var roomTemplate = roomTemplateBuilder.GetItem(currentRoomEquipmentType.RoomTemplateId);
                if (roomTemplate == null)
                    return;

                currentRoomEquipmentType.RoomTemplate = roomTemplate;
            }

            // Asks for the template's room dialog opened on the equipment list tab for this list
            // type, then refreshes the list from the database.
            Messenger.GlobalMessenger.Publish(new RequestRoomDialog<RoomTemplate>(currentRoomEquipmentType.RoomTemplate, null, RoomDialogTabType.EquipmentList, currentRoomEquipmentType.EquipmentListType.Id, null));
            this.Refresh(RefreshOptions.LoadFromDatabase);
        }

        private void OpenProductDialog(object args)
        {
            var selectedOccurrence = GetSelectedOccurrences().FirstOrDefault();
            if (selectedOccurrence == null)
                return;

            // Loads the product onto the occurrence when it is not yet present, so the dialog
            // receives an occurrence with its product.
            if (selectedOccurrence.Item.Product == null)
            {
                var occurrenceBuilder = this.mapperBuilderFactory.Get<Occurrence>()
                    .Including(o => o.Product);
                occurrenceBuilder.Reload(selectedOccurrence.Item);
            }

            // Reads rows through the default collection view, so the order follows any sorting
            // applied to that view; only occurrences with a product id above zero are kept.
            var occurrenceList = CollectionViewSource.GetDefaultView(Occurrences).Cast<IOccurrenceViewModel<Occurrence>>().ToList().Where(o => o.Item.ProductId.HasValue && o.Item.ProductId.Value > 0).Select(o => o.Item).ToList();
            this.productDialogStarter.OpenProductForOccurrenceDialog(selectedOccurrence.Item, occurrenceList, DialogSelectionBehavior.SetGlobalSelection);
        }

        private bool CanOpenProductDialog(object args)
        {
            var selectedOccurrences = GetSelectedOccurrences();
            // A null ProductId fails the lifted comparison, so a selection with product ids 5 and
            // null disables the command, as does an empty selection.
            return selectedOccurrences.Any() && selectedOccurrences.All(so => so.Item.ProductId > 0);
        }
    }
}
