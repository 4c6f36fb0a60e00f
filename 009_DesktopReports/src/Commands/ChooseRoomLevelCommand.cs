/*
 * Lets a report button hold a set of room levels. Execute opens a multi-select dialog with a
 * hierarchical tree selector and a search pane, preselected with whatever the button already
 * holds. The dialog's callback turns the chosen levels into a button value under the
 * "ChooseRoomLevel" key. GetCurrentButtonValue resolves that preselection, either from entities
 * already on the button or by loading them from the database from their stored string form. Both
 * paths set the button's command result through the same ButtonValueFactory key, so the two must
 * stay in step.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Search;
using Desktop.Reports.ButtonValues;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;
using Domain;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomLevelCommand : DialogCommandBase<RoomLevel>
    {
        private readonly MultiSelectDialogFactory<RoomLevel, MultiSelectDialogConfiguration<RoomLevel>> dialogFactory;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly ButtonValueFactory buttonValueFactory;

        public ChooseRoomLevelCommand(
            MultiSelectDialogFactory<RoomLevel, MultiSelectDialogConfiguration<RoomLevel>> dialogFactory,
            IDbItemBuilderFactory builderFactory,
            ButtonValueFactory buttonValueFactory)
        {
            this.dialogFactory = dialogFactory;
            this.builderFactory = builderFactory;
            this.buttonValueFactory = buttonValueFactory;
        }

        public override void Execute(object parameter)
        {
            GuiElementButton button = parameter as GuiElementButton;

            // Any parameter that is not a GuiElementButton is ignored, because there is nothing to
            // write a result back to.
            if (button == null)
            {
                return;
            }

            // Shared by the right-side pane and the search configuration, so both show FullNumber
            // and then Name as default columns.
            var SetDefaultColumnAction = new System.Action<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<RoomLevel>>(
                (columnBuilder) =>
                {
                    columnBuilder.SetDefaultColumn(roomLevel => roomLevel.FullNumber);
                    columnBuilder.SetDefaultColumn(roomLevel => roomLevel.Name);
                }
            );

            // The same sort key is handed to both panes, so levels are ordered by FullNumber
            // everywhere in the dialog.
            System.Linq.Expressions.Expression<System.Func<RoomLevel, object>> sortExpression = roomLevel => roomLevel.FullNumber;
            var configuration =
                new MultiSelectConfigurationBuilder<RoomLevel>(
                                Language.GetLang("LANG_SELECT_ROOM_FUNCTIONS"),
                                roomLevels =>
                                {
                                    // Runs when the dialog is confirmed and builds a new value
                                    // from the confirmed selection only.
                                    IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseRoomLevel", roomLevels);
                                    button.SetCommandResult(buttonValue);
                                },
                                GetCurrentButtonValue(button),
                                new RightSideConfiguration<RoomLevel>(
                                    SetDefaultColumnAction,
                                    sortExpression
                                ))
                    .WithDbParametricItemHierarchicalSelector<RoomLevelTreeViewModel>(new Frontend.Infrastructure.Notification.Mediator("Command mediator"))
                    .WithSearch(new SearchConfiguration<RoomLevel>(
                                                SetDefaultColumnAction,
                                                Enumerable.Empty<Infrastructure.ORM.Attribute.DbAttributeDefinition>(),
                                                sortExpression))
                    .Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }
        protected override IEnumerable<RoomLevel> GetCurrentButtonValue(GuiElementButton button)
        {
            RoomLevelButtonValue roomLevelButtonValue = button.Value as RoomLevelButtonValue;
            // Entities already attached to the button win; the stored string is only consulted
            // when they are absent.
            if (roomLevelButtonValue?.RoomLevels != null)
            {
                return roomLevelButtonValue.RoomLevels;
            }

            if (roomLevelButtonValue == null ||
                roomLevelButtonValue.RoomLevelsAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<RoomLevel>();
            }

            // CreateDbFilterValue turns the stored string into the value list for the In filter.
            // An empty result means nothing usable was stored, so no query is run.
            string dbString = CommandUtils.CreateDbFilterValue(roomLevelButtonValue.RoomLevelsAsString);

            if (dbString.IsNullOrEmpty())
            {
                return Enumerable.Empty<RoomLevel>();
            }

            // Loads the levels whose Id appears in that list. ToList runs the query once, so the
            // same list is both reported to the button under the "ChooseRoomLevel" key and
            // returned as the preselection.
            var buttonValue = builderFactory.Get<RoomLevel>().GetItems(DbFilter.For<RoomLevel>(f => f.Where(level => level.Id).In(dbString))).ToList();
            IButtonValue value = buttonValueFactory.GetButtonValue("ChooseRoomLevel", buttonValue);
            button.SetCommandResult(value);
            return buttonValue;
        }
    }
}
