/*
 * Lets a report button hold a set of room templates. Execute opens a multi-select dialog whose
 * left side is a flat, searchable list and whose right side shows the chosen templates,
 * preselected with the button's current value. On confirm, the chosen templates become a button
 * value under the "ChooseStandardRooms" key. The static configuration properties are
 * expression-bodied, so each access builds a fresh delegate, expression or configuration object.
 * GetCurrentButtonValue resolves the preselection from entities on the button or, failing that, by
 * loading templates whose RoomFunctionNumber matches the stored string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.Search;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomTemplateCommand : DialogCommandBase<RoomTemplate>
    {
        private readonly MultiSelectDialogFactory<RoomTemplate, MultiSelectDialogConfiguration<RoomTemplate>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseRoomTemplateCommand(
            MultiSelectDialogFactory<RoomTemplate, MultiSelectDialogConfiguration<RoomTemplate>> dialogFactory,
            ButtonValueFactory buttonValueFactory,
            IDbItemBuilderFactory builderFactory)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        private static string Title => Language.GetLang("LANG_SELECT_STANDARD_ROOM");

        /// <summary>
        /// Default grid columns used both on the right side and in the flat list:
        /// RoomFunctionNumber first, then Name.
        /// </summary>
        private static Action<IColumnBuilder<RoomTemplate>> SetDefaultColumnAction => (columnBuilder) =>
                                                                                         {
                                                                                             columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.RoomFunctionNumber);
                                                                                             columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.Name);
                                                                                         };

        /// <summary>
        /// Templates are ordered by Name in both the right side and the flat list.
        /// </summary>
        private static Expression<Func<RoomTemplate, object>> SortExpression => roomTemplate => roomTemplate.Name;

        private static RightSideConfiguration<RoomTemplate> RightSideConfiguration => new RightSideConfiguration<RoomTemplate>(SetDefaultColumnAction, SortExpression);

        /// <summary>
        /// A search term matches anywhere in either Name or RoomFunctionNumber. For example, the
        /// term "12" finds a template named "Office 12" as well as one whose number contains 12.
        /// </summary>
        private static Func<string, DbFilter> SearchFilterFunc => (searchTerm) =>
                                   DbFilter.For<RoomTemplate>(
                                       f => f.Where(roomTemplate => roomTemplate.Name).Contains(searchTerm)
                                           .Or(roomTemplate => roomTemplate.RoomFunctionNumber).Contains(searchTerm));

        /// <summary>
        /// The fixed Filter limits the flat list to templates whose TemplateType is null.
        /// </summary>
        private static FlatListSelectorConfiguration<RoomTemplate> FlatListConfiguration => new FlatListSelectorConfiguration<RoomTemplate>(SetDefaultColumnAction, SearchFilterFunc, SortExpression)
        {
            Filter = DbFilter.For<RoomTemplate>(
                                       f => f.Where(roomTemplate => roomTemplate.TemplateType).IsNull())
        };

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;

            if (button == null)
            {
                return;
            }

            var configuration =
                new MultiSelectConfigurationBuilder<RoomTemplate>(
                                Title,
                                roomTemplates =>
                                    {
                                        // Called with the confirmed selection and builds a new
                                        // button value from that selection alone.
                                        IButtonValue buttonValue = this.buttonValueFactory.GetButtonValue("ChooseStandardRooms", roomTemplates);
                                        button.SetCommandResult(buttonValue);
                                    },
                                GetCurrentButtonValue(button),
                                RightSideConfiguration)
                    .WithFlatListSelector(FlatListConfiguration)
                    .Build();
            this.dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<RoomTemplate> GetCurrentButtonValue(GuiElementButton button)
        {
            var roomTemplateButtonValue = button.Value as RoomTemplateButtonValue;

            // Entities already on the button are used as they are; the stored string is only read
            // when they are missing.
            if (roomTemplateButtonValue?.RoomTemplates != null)
            {
                return roomTemplateButtonValue.RoomTemplates;
            }

            if (roomTemplateButtonValue == null ||
                roomTemplateButtonValue.RoomTemplatesAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<RoomTemplate>();
            }

            // The converted string is matched against RoomFunctionNumber, not Id, so the stored
            // string must hold function numbers.
            string dbString = CommandUtils.CreateDbFilterValue(roomTemplateButtonValue.RoomTemplatesAsString);

            // The loaded templates are returned as the preselection but, unlike in the room-level
            // command, are not written back to the button.
            return this.builderFactory.Get<RoomTemplate>()
                        .GetItems(
                            DbFilter.For<RoomTemplate>(
                            f =>
                            f.Where(x => x.RoomFunctionNumber)
                            .In(dbString))).ToList();
        }
    }
}
