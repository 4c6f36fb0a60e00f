/*
 * Opens a multi-select dialog for article classification entries and stores the chosen entries on
 * the triggering button. The dialog combines a dropdown of classification types, a hierarchical
 * tree selector and a search. Column layout, sorting, dropdown defaulting, context filtering and
 * the current preselection all come from inherited ChooseClassificationCommand members. The base
 * receives the "ChooseArticleClassification" key and the shared services through the constructor.
 */
using System.Collections.Generic;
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
using Infrastructure.ORM.Filter;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Reports.Commands
{
    public class ChooseArticleClassificationCommand : ChooseClassificationCommand
    {
        private readonly MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory;
        private readonly IItemCache itemCache;

        public ChooseArticleClassificationCommand(MultiSelectDropdownDialogFactory<ClassificationEntry, ClassificationType> dialogFactory,
                                                  IDbItemBuilderFactory builderFactory,
                                                  IItemCache itemCache,
                                                  ClassificationEntryMapper classificationEntryMapper,
												  ButtonValueFactory buttonValueFactory) : base("ChooseArticleClassification", builderFactory, itemCache, classificationEntryMapper, buttonValueFactory)
        {
			this.dialogFactory = dialogFactory;
            // Kept here as well as passed to the base, because Execute reads classification types
            // from it directly.
            this.itemCache = itemCache;
        }

        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

            // Only classification types flagged as item classifications are offered in the
            // dropdown.
            var dropDownValues = itemCache.Items<ClassificationType>()
                .Where(ct => ct.IsItemClassification)
	            .ToList();

			// Materialized once because the same list both picks the initial dropdown value and
			// seeds the preselection; without ToList the current value could be evaluated twice.
			var currentButtonValue = GetCurrentButtonValue(button).ToList();
			var dropDownValue = DetermineCurrentDropdownValue(currentButtonValue);

            var dialogConfiguration = new MultiSelectDropdownConfigurationBuilder<ClassificationEntry, ClassificationType>(Language.GetLang("LANG_SELECT_ARTICLE_CLASSIFICATION"), OnSelected, currentButtonValue, new RightSideConfiguration<ClassificationEntry>(ColumnBuilderAction, SortExpression))
                .WithDropdown(Language.GetLang("LANG_CLASSIFICATION") + " " + Language.GetLang("LANG_CLASSIFICATION_TYPE"), dropDownValues, dropDownValue, "Name", ContextFilterFunc)
				.WithDbParametricItemHierarchicalSelector<ClassificationTreeViewModel>(new Mediator("Command mediator"))
                .WithSearch(new SearchConfiguration<ClassificationEntry>(ColumnBuilderAction, GetAdditionalDbAttributeDefinitionsToLoad(), SortExpression))
                .Build();

			dialogFactory.ConfigureAndDisplayDialog(dialogConfiguration);

			// Uses the same "ChooseArticleClassification" key that the constructor passes to the
			// base.
			void OnSelected(IEnumerable<ClassificationEntry> selectedEntries)
			{
				var buttonValue = ButtonValueFactory.GetButtonValue<ClassificationEntry>("ChooseArticleClassification", selectedEntries);
				button.SetCommandResult(buttonValue);
			}
		}
    }
}
