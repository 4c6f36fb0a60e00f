/*
 * Lets the user pick room templates in a multi-select dialog whose dropdown of equipment list
 * types filters a flat, searchable list. Execute reads the current selection and sets the dropdown
 * to the type of the first selected template, then builds the dialog setup. The dialog's callback
 * writes the chosen templates to the button under the "ChooseStandardRooms" key.
 * GetCurrentButtonValue returns templates already held by the button, or loads them from the
 * database by room function number. A list loaded that way is returned without being written back
 * to the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;

namespace Desktop.Reports.Commands
{
    public class ChooseEquipmentListTemplateCommand : DialogCommandBase<RoomTemplate>
    {
        private readonly MultiSelectDropdownDialogFactory<RoomTemplate, EquipmentListType> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseEquipmentListTemplateCommand(
            MultiSelectDropdownDialogFactory<RoomTemplate, EquipmentListType> dialogFactory,
            ButtonValueFactory buttonValueFactory,
            IDbItemBuilderFactory builderFactory)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        /// <summary>
        /// The title is looked up again on every access.
        /// </summary>
        private static string Title => Language.GetLang("LANG_SELECT_ITEM_LIST_TEMPLATE");

        private static Action<IColumnBuilder<RoomTemplate>> SetDefaultColumnAction => columnBuilder =>
            {
                columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.RoomFunctionNumber);
                columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.Name);
            };

        private static Expression<Func<RoomTemplate, object>> SortExpression => roomTemplate => roomTemplate.Name;

        /// <summary>
        /// Each access builds a new configuration object from the shared columns and sort order.
        /// </summary>
        private static RightSideConfiguration<RoomTemplate> RightSideConfiguration =>
            new RightSideConfiguration<RoomTemplate>(SetDefaultColumnAction, SortExpression);

        /// <summary>
        /// A search term matches when it is contained in either Name or RoomFunctionNumber.
        /// </summary>
        private static Func<string, DbFilter> SearchFilterFunc => searchTerm => DbFilter.For<RoomTemplate>(f =>
                f.Where(roomTemplate => roomTemplate.Name)
                    .Contains(searchTerm)
                    .Or(roomTemplate => roomTemplate.RoomFunctionNumber)
                    .Contains(searchTerm));

        /// <summary>
        /// Keeps only templates whose EquipmentListTypeId equals the selected type's Id. The
        /// selection must be an EquipmentListType, or the cast throws.
        /// </summary>
        private static Func<object, DbFilter> ContextFilterFunc => dropdownSelection => DbFilter.For<RoomTemplate>(
                f => f.Where( roomTemplate => roomTemplate.EquipmentListTypeId)
                    .IsEqualTo(((EquipmentListType)dropdownSelection).Id));

        private static FlatListSelectorConfiguration<RoomTemplate> FlatListConfiguration =>
            new FlatListSelectorConfiguration<RoomTemplate>(SetDefaultColumnAction, SearchFilterFunc, SortExpression);

        /// <summary>
        /// Every access runs a new database query, and Execute reads this property up to twice.
        /// </summary>
        private IEnumerable<EquipmentListType> EquipmentListTypeOptions =>
            builderFactory.Get<EquipmentListType>().Get();

        public override void Execute(object parameter)
        {
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // Stays null when nothing is selected, or when no option's Id matches the first
            // template's type id.
            EquipmentListType selectedDropdownItem = null;
            var selectedRoomTemplates = GetCurrentButtonValue(button).ToList();

            if (selectedRoomTemplates.Any())
            {
                // Only the first template decides the preselected type. For example, templates
                // with type ids 3 and 5 give the dropdown type 3.
                var selectedTemplateListTypeId = selectedRoomTemplates.First().EquipmentListTypeId;
                selectedDropdownItem = EquipmentListTypeOptions.FirstOrDefault(elt => elt.Id == selectedTemplateListTypeId);
            }

            var configuration = new MultiSelectDropdownConfigurationBuilder<RoomTemplate, EquipmentListType>(
                Title,
                roomTemplates =>
                {
                    var buttonValue = buttonValueFactory.GetButtonValue("ChooseStandardRooms", roomTemplates);
                    button.SetCommandResult(buttonValue);
                },
                selectedRoomTemplates,
                RightSideConfiguration
            )
                .WithDropdown(Language.GetLang("LANG_ROOM_TEMPLATE_TYPE"), EquipmentListTypeOptions, selectedDropdownItem, "Name", ContextFilterFunc)
                .WithFlatListSelector(FlatListConfiguration)
                .Build();
            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }        

        protected override IEnumerable<RoomTemplate> GetCurrentButtonValue(GuiElementButton button)
        {
            var roomTemplateButtonValue = button.Value as RoomTemplateButtonValue;

            if (roomTemplateButtonValue?.RoomTemplates != null)
            {
                return roomTemplateButtonValue.RoomTemplates;
            }

            if (roomTemplateButtonValue == null || roomTemplateButtonValue.RoomTemplatesAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<RoomTemplate>();
            }

            // The stored string holds room function numbers, because templates are matched on
            // RoomFunctionNumber rather than on an id.
            var dbFilterValue = CommandUtils.CreateDbFilterValue(roomTemplateButtonValue.RoomTemplatesAsString);

            var roomTemplates = builderFactory.Get<RoomTemplate>()
                .GetItems(DbFilter.For<RoomTemplate>(f =>
                    f.Where(x => x.RoomFunctionNumber).In(dbFilterValue)
                )).ToList();            

            // Returned without calling SetCommandResult, so the button keeps its existing value.
            return roomTemplates;
        }
    }
}
