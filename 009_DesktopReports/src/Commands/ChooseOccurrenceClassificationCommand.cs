/*
 * Shows an occurrence classification picker and stores the confirmed entries as the clicked
 * button's command result. The picker is a multi-select dialog with a classification type
 * dropdown, a hierarchical classification tree and a search. ChooseClassificationCommand holds the
 * shared state: the "ChooseOccurrenceClassification" key, item cache, builder factory, mapper and
 * button value factory. Here only the dropdown-capable dialog factory and Execute are added.
 * Execute limits the dropdown to occurrence classification types and takes the dropdown's starting
 * type from the current selection. It then passes the base class's columns, sorting, context
 * filter and extra search attributes into the dialog configuration.
 */
using System.Linq;
using Desktop.Common;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Search;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Reports.Commands
{
    public class ChooseOccurrenceClassificationCommand : ChooseClassificationCommand
    {
        /// <summary>
        /// A dropdown-capable dialog factory, because this picker lets the user switch between
        /// classification types.
        /// </summary>
        private readonly MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory;

        /// <summary>
        /// The same key is passed to the base constructor and used in the confirm callback in
        /// Execute.
        /// </summary>
        public ChooseOccurrenceClassificationCommand(MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory, IDbItemBuilderFactory builderFactory, IItemCache itemCache, ClassificationEntryMapper classificationEntryMapper,
                                                     ButtonValueFactory buttonValueFactory) : base("ChooseOccurrenceClassification", builderFactory, itemCache, classificationEntryMapper, buttonValueFactory)
        {
            this.dialogFactory = dialogFactory;
        }

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            // A null or non-button parameter makes Execute return without showing a dialog.
            if (button == null) return;

            // Only classification types flagged as occurrence classifications are offered in the
            // dropdown.
            var classificationTypes = ItemCache.Items<ClassificationType>().Where(ct => ct.IsOccurrenceClassification).ToList();
            // Materialized once because it serves both to derive the dropdown value and as the
            // dialog's initial selection.
            var classificationEntries = GetCurrentButtonValue(button).ToList();
            // The base class derives this from the current entries, and it becomes the dropdown's
            // initial value.
            ClassificationType dropdownValue = DetermineCurrentDropdownValue(classificationEntries);

            // The dropdown label joins two localized strings with a space, displays each type's
            // Name property and uses the base class's ContextFilterFunc; the tree uses
            // ClassificationTreeViewModel, and the search loads the base class's additional
            // attribute definitions.
            var multiListBoxDialogConfig =
            new MultiSelectDropdownConfigurationBuilder<ClassificationEntry, ClassificationType>(
                                                                                                Language.GetLang("LANG_SELECT_OCCURRENCE_CLASSIFICATION"),
                                                                                                selectedEntries =>
                                                                                                {
                                                                                                    // Confirmed entries become the button value under
                                                                                                    // the "ChooseOccurrenceClassification" key.
                                                                                                    IButtonValue buttonValue = ButtonValueFactory.GetButtonValue("ChooseOccurrenceClassification", selectedEntries);
                                                                                                    button.SetCommandResult(buttonValue);
                                                                                                },
                                                                                                classificationEntries,
                                                                                                new RightSideConfiguration<ClassificationEntry>(ColumnBuilderAction, SortExpression)).WithDropdown(
                                                                                                                                                                                                   Language.GetLang("LANG_CLASSIFICATION")
                                                                                                                                                                                                   + " "
                                                                                                                                                                                                   + Language.GetLang("LANG_CLASSIFICATION_TYPE"),
                                                                                                                                                                                                   classificationTypes,
                                                                                                                                                                                                   dropdownValue,
                                                                                                                                                                                                   "Name",
                                                                                                                                                                                                   ContextFilterFunc).WithDbParametricItemHierarchicalSelector<ClassificationTreeViewModel>(new Mediator("Command mediator")).WithSearch(new SearchConfiguration<ClassificationEntry>(ColumnBuilderAction,
                                                                                                                                                                                                                                       GetAdditionalDbAttributeDefinitionsToLoad(),
                                                                                                                                                                                                                                       SortExpression)).Build();

            // Displays the configured dialog; the selection reaches the button through the confirm
            // callback above.
            dialogFactory.ConfigureAndDisplayDialog(multiListBoxDialogConfig);
        }
    }
}
