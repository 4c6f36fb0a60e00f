/*
 * Opens a multi-select dialog for choosing room classification entries for a report button, with a
 * dropdown of classification types, a hierarchical tree selector and a search panel. The dropdown
 * offers only classification types flagged as room classifications, and its starting value is
 * derived from the entries already on the button. When the dialog's callback runs, the chosen
 * entries are turned into a "ChooseRoomClassification" button value and set as the button's
 * command result. Columns, sort order, the dropdown's context filter and the extra attributes
 * loaded for search all come from the ChooseClassificationCommand base.
 */
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Search;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Reports.Commands
{
    public class ChooseRoomClassificationCommand : ChooseClassificationCommand
    {
        private readonly MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory;
        
        /// <summary>
        /// The name handed to the base is the same key used to build the button value in Execute.
        /// </summary>
        public ChooseRoomClassificationCommand(MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory, IDbItemBuilderFactory builderFactory, IItemCache itemCache, ClassificationEntryMapper classificationEntryMapper, ButtonValueFactory buttonValueFactory)
            : base("ChooseRoomClassification", builderFactory, itemCache, classificationEntryMapper, buttonValueFactory)
        {
            this.dialogFactory = dialogFactory;
        }

        public override void Execute(object parameter)
        {
            // Anything other than a GuiElementButton is ignored, because the result can only be
            // written back to a button.
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // ToList reads the item cache once, so the dropdown works on a fixed list for the life
            // of the dialog.
            var classificationTypes = ItemCache.Items<ClassificationType>().Where(ct => ct.IsRoomClassification).ToList();
            // The current entries are materialised once because the same list serves two purposes:
            // it picks the starting dropdown value and it supplies the pre-selected entries.
            var currentClassificationEntries = GetCurrentButtonValue(button).ToList();
            var dropdownValue = DetermineCurrentDropdownValue(currentClassificationEntries);

            // The callback gets the selected entries and replaces the button's command result with
            // a new value built from them.
            var config = new MultiSelectDropdownConfigurationBuilder<ClassificationEntry, ClassificationType>(Languages.Language.GetLang("LANG_SELECT_ROOM_CLASSIFICATIONS"), selectedEntries =>
                {
                    IButtonValue value = ButtonValueFactory.GetButtonValue("ChooseRoomClassification", selectedEntries);
                    button.SetCommandResult(value);
                },
                currentClassificationEntries,
                new RightSideConfiguration<ClassificationEntry>(ColumnBuilderAction, SortExpression))
                .WithDropdown(Languages.Language.GetLang("LANG_CLASSIFICATION") + " " + Languages.Language.GetLang("LANG_CLASSIFICATION_TYPE"), classificationTypes, dropdownValue, nameof(ClassificationType.Name), ContextFilterFunc)
                .WithDbParametricItemHierarchicalSelector<ClassificationTreeViewModel>(new Mediator("Command mediator"))
                .WithSearch(new SearchConfiguration<ClassificationEntry>(
                    ColumnBuilderAction,
                    GetAdditionalDbAttributeDefinitionsToLoad(),
                    SortExpression))
                .Build();

            // The configuration is fully built before the factory shows the dialog.
            dialogFactory.ConfigureAndDisplayDialog(config);
        }
    }
}
