/*
 * Lets the user pick several equipment list types in a multi-select dialog and stores the choice
 * as the command result of the clicked report button. Execute builds a dialog configuration. Its
 * right side shows the current selection by name and sorts it by name, and its flat list selector
 * searches types by a name substring. Confirming the dialog turns the selection into a button
 * value keyed "ChooseEquipmentList". GetCurrentButtonValue supplies the initial selection. When
 * the button value holds only text, it rebuilds the entities from the stored id string through the
 * item cache and writes them back to the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Reports.Commands
{
    public class ChooseEquipmentListTypeCommand : DialogCommandBase<EquipmentListType>
    {
        private readonly MultiSelectDialogFactory<EquipmentListType, MultiSelectDialogConfiguration<EquipmentListType>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IItemCache itemCache;

        public ChooseEquipmentListTypeCommand(MultiSelectDialogFactory<EquipmentListType, MultiSelectDialogConfiguration<EquipmentListType>> dialogFactory,
                                              ButtonValueFactory buttonValueFactory,
                                              IItemCache itemCache)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.itemCache = itemCache;
        }

        public override void Execute(object parameter)
        {
            // The parameter must be the button that triggered the command; a null or any other
            // parameter makes Execute return at once, because there is nowhere to store a result.
            var button = parameter as GuiElementButton;
            if (button == null) return;

            // Used by both the right-side list and the flat list selector, so both grids show the
            // same single Name column.
            Action<IColumnBuilder<EquipmentListType>> setDefaultColumnsAction = columnBuilder =>
                                                                                {
                                                                                    columnBuilder.SetDefaultColumn<string>(equipmentListType => equipmentListType.Name);
                                                                                };

            // Local function handed to the flat list selector as its search callback: for each
            // term it builds a database filter matching types whose Name contains that term, so
            // "pump" matches a type named "Main pump".
            DbFilter SearchFilter(string searchTerm) => DbFilter.For<EquipmentListType>(f => f.Where(equipmentListType => equipmentListType.Name).Contains(searchTerm));

            // Both the right side and the flat list sort by Name.
            System.Linq.Expressions.Expression<Func<EquipmentListType, object>> sortExpression = equipmentListType => equipmentListType.Name;

            var multiListBoxDialogConfig =
            new MultiSelectConfigurationBuilder<EquipmentListType>(
                                                                   Language.GetLang("LANG_CHOOSE_EQUIPMENT_LIST"),
                                                                   selectedEquipmentListTypes =>
                                                                   {
                                                                       // Runs when the user confirms the dialog; the chosen
                                                                       // types become the button's new command result under
                                                                       // the same key used when rebuilding from text.
                                                                       IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseEquipmentList", selectedEquipmentListTypes);
                                                                       button.SetCommandResult(buttonValue);
                                                                   },
                                                                   GetCurrentButtonValue(button), new RightSideConfiguration<EquipmentListType>(setDefaultColumnsAction, sortExpression)).WithFlatListSelector(new FlatListSelectorConfiguration<EquipmentListType>(setDefaultColumnsAction, SearchFilter, sortExpression)).Build();

            // GetCurrentButtonValue has already run while the configuration was built, so any
            // stored id text was resolved before the dialog opens.
            dialogFactory.ConfigureAndDisplayDialog(multiListBoxDialogConfig);
        }

        /// <summary>
        /// Resolves the button's current selection in order of preference: an existing entity list,
        /// then the ids in the stored string, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EquipmentListType> GetCurrentButtonValue(GuiElementButton button)
        {
            var buttonValue = button.Value as EquipmentListTypeButtonValue;
            // A non-null list is returned as is, even when empty, and the string form is not read.
            if (buttonValue?.EquipmentListTypes != null) return buttonValue.EquipmentListTypes;

            // A missing or wrong-typed value, or a null or empty id string, gives an empty
            // selection.
            if (buttonValue == null || buttonValue.EquipmentListTypesAsString.IsNullOrEmpty()) return Enumerable.Empty<EquipmentListType>();
            // The stored text is split into id strings; if the split yields none, the selection
            // stays empty.
            var equipmentListTypeIds = CommandUtils.SplitFilterValue(buttonValue.EquipmentListTypesAsString);
            if (!equipmentListTypeIds.Any()) return Enumerable.Empty<EquipmentListType>();

            // Matches cached types by comparing each Id's string form to the stored ids
            // case-insensitively; stored ids with no cached type produce no entry.
            var equipmentListTypes = itemCache.Items<EquipmentListType>().Where(elt => equipmentListTypeIds.Any(eltId => string.Equals(elt.Id.ToString(), eltId, StringComparison.OrdinalIgnoreCase))).ToList();
            // The resolved entities are stored as the button's command result under the
            // "ChooseEquipmentList" key.
            var newButtonValue = buttonValueFactory.GetButtonValue("ChooseEquipmentList", equipmentListTypes);
            button.SetCommandResult(newButtonValue);

            return equipmentListTypes;
        }
    }
}
