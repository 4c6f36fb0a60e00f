/*
 * Lets the user pick several rooms in a multi-select dialog and stores the choice on the report
 * button that opened it. Execute builds the dialog from a room tree, a right-hand list, a search
 * panel and a confirm callback that wraps the selection in a button value. The tree's leaves are
 * limited to rooms with equipment-type rows, and the list and search panel share columns and sort.
 * GetCurrentButtonValue supplies the preselection, either from rooms already on the button or by
 * loading them from their stored text. Execute calls it while building the configuration, so that
 * lookup and any write-back to the button happen before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Search;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomWithItemListCommand : DialogCommandBase<Room>
    {
        private readonly MultiSelectDialogFactory<Room, MultiSelectDialogConfiguration<Room>> dialogFactory;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemMapper<RoomLevel> mapper;

        public ChooseRoomWithItemListCommand(
            MultiSelectDialogFactory<Room, MultiSelectDialogConfiguration<Room>> dialogFactory,
            IDbItemBuilderFactory builderFactory,
            ButtonValueFactory buttonValueFactory, IDbItemMapper<RoomLevel> mapper)
        {
            this.dialogFactory = dialogFactory;
            this.builderFactory = builderFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.mapper = mapper;
        }

        /// <summary>
        /// Column setup shared by the right-hand panel and the search panel, so both show function
        /// number, number and full name in this order.
        /// </summary>
        private static Action<IColumnBuilder<Room>> SetDefaultColumnAction
        {
            get
            {
                return columnBuilder =>
                {
                    columnBuilder.SetDefaultColumn(r => r.RoomFunctionNumber);
                    columnBuilder.SetDefaultColumn(r => r.Number);
                    columnBuilder.SetDefaultColumn(r => r.FullName);
                };
            }
        }
        /// <summary>
        /// Both panels sort by room function number, the same field that stored values are matched
        /// on when restoring.
        /// </summary>
        private static System.Linq.Expressions.Expression<Func<Room, object>> SortExpression
        {
            get { return room => room.RoomFunctionNumber; }
        }
        /// <summary>
        /// Raw SQL condition: a room counts as a leaf only when its id appears at least once in
        /// room_equipment_type; a new filter object is built on every read.
        /// </summary>
        private static DbFilter RoomLeafNodeFilter
        {
            get
            {
                return new DbFilter("room.id IN (SELECT room_id FROM room_equipment_type)");
            }
        }

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            // Any parameter that is not a GuiElementButton makes the command do nothing.
            if (button == null)
            {
                return;
            }

            // The mapper must be a RoomLevelMapper, because the count definition is taken through
            // a cast; any other implementation throws InvalidCastException before the dialog
            // opens.
            MultiSelectDialogConfiguration<Room> configuration = new MultiSelectConfigurationBuilder<Room>(
                    Language.GetLang("LANG_SELECT_ROOMS"),
                    selectedRooms =>
                    {
                        // The key used on confirm is also used when restoring saved values, so
                        // both places must stay in step with ButtonValueFactory.
                        IButtonValue value = buttonValueFactory.GetButtonValue(ReportCommands.ChooseRoomWithItemList, selectedRooms);
                        // The callback keeps the button from this call, so the confirmed result
                        // lands on the button that opened the dialog.
                        button.SetCommandResult(value);
                    },
                    GetCurrentButtonValue(button),
                    new RightSideConfiguration<Room>(SetDefaultColumnAction, SortExpression))
                .WithDbParametricItemHierarchicalSelector<RoomTreeViewModel>(new Mediator("Command mediator"))
                .WithLeafNodeFilter(RoomLeafNodeFilter)
                .WithCountDefinition(((RoomLevelMapper)mapper).GetRoomWithItemListCountAttributeDefinition())
                .WithSearch(new SearchConfiguration<Room>(SetDefaultColumnAction, Enumerable.Empty<Infrastructure.ORM.Attribute.DbAttributeDefinition>(), SortExpression))
                .Build();


            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<Room> GetCurrentButtonValue(GuiElementButton button)
        {
            var rooms = button.Value as RoomButtonValue;
            // Rooms already materialised on the button are returned as they are, with no database
            // query.
            if (rooms?.Rooms != null)
            {
                return rooms.Rooms;
            }
            // A missing or non-room value, or one without stored text, means no preselection.
            if (rooms == null || rooms.RoomsAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<Room>();
            }

            var dbFilterValue = CommandUtils.CreateDbFilterValue(rooms.RoomsAsString);
            if (dbFilterValue.IsNullOrEmpty())
            {
                return Enumerable.Empty<Room>();
            }

            // Stored values are matched against RoomFunctionNumber, not ids; ToList runs the query
            // once so the same list is both stored on the button and returned.
            var items = builderFactory
                .Get<Room>()
                .GetItems(DbFilter.For<Room>(f => f.Where(room => room.RoomFunctionNumber).In(dbFilterValue)))
                .ToList();
            var buttonValue = buttonValueFactory.GetButtonValue(ReportCommands.ChooseRoomWithItemList, items);
            // Writes the loaded rooms back onto the button, wrapped under the same key the confirm
            // callback uses.
            button.SetCommandResult(buttonValue);
            return items;
        }
    }
}
