/*
 * Lets the user pick rooms for a report button in a multi-select dialog that has a room tree
 * selector and a search panel. The pre-selection comes from the button's RoomButtonValue. A
 * resolved room list is used as is. Otherwise the stored string of room function numbers is turned
 * into a database filter value by CommandUtils, and the matching rooms are loaded. Both the dialog
 * callback and that load set a "ChooseRoomItemFuncNos" button value on the button, so the loaded
 * rooms become the button's command result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

namespace Desktop.Reports.Commands
{
    public class ChooseRoomCommand : DialogCommandBase<Room>
    {
        private readonly MultiSelectDialogFactory<Room, MultiSelectDialogConfiguration<Room>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseRoomCommand(MultiSelectDialogFactory<Room, MultiSelectDialogConfiguration<Room>> dialogFactory, ButtonValueFactory buttonValueFactory, IDbItemBuilderFactory builderFactory)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        /// <summary>
        /// The default columns for the right-hand list and the search results are function number,
        /// number and full name, in that order.
        /// </summary>
        private static Action<IColumnBuilder<Room>> SetDefaultColumnAction =>
            columnBuilder =>
            {
                columnBuilder.SetDefaultColumn(room => room.RoomFunctionNumber);
                columnBuilder.SetDefaultColumn(room => room.Number);
                columnBuilder.SetDefaultColumn(room => room.FullName);
            };

        /// <summary>
        /// Lists are sorted by room function number.
        /// </summary>
        private static System.Linq.Expressions.Expression<Func<Room, object>> SortExpression => room => room.RoomFunctionNumber;

        public override void Execute(object parameter)
        {
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // The callback builds a "ChooseRoomItemFuncNos" value from the selected rooms and sets
            // it on the button. The search configuration is given no extra attribute definitions
            // to load.
            var config = new MultiSelectConfigurationBuilder<Room>(Languages.Language.GetLang("LANG_SELECT_ROOMS"),
                    selectedRooms =>
                    {
                        IButtonValue value = buttonValueFactory.GetButtonValue("ChooseRoomItemFuncNos", selectedRooms);
                        button.SetCommandResult(value);
                    },
                    GetCurrentButtonValue(button),
                    new RightSideConfiguration<Room>(SetDefaultColumnAction, SortExpression))
                .WithDbParametricItemHierarchicalSelector<RoomTreeViewModel>(new Mediator("Command mediator"))
                .WithSearch(new SearchConfiguration<Room>(SetDefaultColumnAction, Enumerable.Empty<Infrastructure.ORM.Attribute.DbAttributeDefinition>(), SortExpression))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(config);
        }

        protected override IEnumerable<Room> GetCurrentButtonValue(GuiElementButton button)
        {
            // If the button holds no value, or a value of another type, the cast gives null and
            // the method returns an empty pre-selection.
            var buttonValue = button.Value as RoomButtonValue;
            // An already-resolved room list takes precedence, so no query is made.
            if (buttonValue?.Rooms != null)
            {
                return buttonValue.Rooms;
            }

            if (buttonValue != null && !buttonValue.RoomsAsString.IsNullOrEmpty())
            {
                string dbFilterValue = CommandUtils.CreateDbFilterValue(buttonValue.RoomsAsString);
                // If the string yields no usable filter value, no query runs and nothing is
                // pre-selected.
                if (dbFilterValue.IsNullOrEmpty())
                {
                    return Enumerable.Empty<Room>();
                }
                // Loads the rooms whose RoomFunctionNumber is in the filter value; a number with
                // no matching room simply produces no item.
                var currentSelection = builderFactory.Get<Room>().GetItems(DbFilter.For<Room>(f => f.Where(room => room.RoomFunctionNumber).In(dbFilterValue))).ToList();
                IButtonValue value = buttonValueFactory.GetButtonValue("ChooseRoomItemFuncNos", currentSelection);
                // The loaded rooms are stored on the button as its command result, so reading the
                // current value can change the button.
                button.SetCommandResult(value);
                return currentSelection;
            }

            return Enumerable.Empty<Room>();
        }
    }
}
