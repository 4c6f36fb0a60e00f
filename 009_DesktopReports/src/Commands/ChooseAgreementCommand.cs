/*
 * Lets a report user pick several agreements in a multi-select dialog and records the choice on
 * the report button that started the command. Execute builds the dialog configuration from local
 * helpers for columns, search and sort. It seeds the dialog with the button's current agreements
 * and hands the configuration to the dialog factory. The OnSelected callback turns the picked
 * agreements into a button value. GetCurrentButtonValue restores the preselection from agreement
 * objects the button value already holds, or else loads agreements from the database by the ids in
 * its string form.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class ChooseAgreementCommand : DialogCommandBase<Agreement>
    {
        private readonly MultiSelectDialogFactory<Agreement, MultiSelectDialogConfiguration<Agreement>> factory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseAgreementCommand(MultiSelectDialogFactory<Agreement, MultiSelectDialogConfiguration<Agreement>> factory,
		                              ButtonValueFactory buttonValueFactory,
                                      IDbItemBuilderFactory builderFactory)
        {
            this.factory = factory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        /// <summary>
        /// Nothing happens unless the parameter is a GuiElementButton, because the preselection is
        /// read from that button and the result is written back to it.
        /// </summary>
        public override void Execute(object parameter)
        {
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

	        // Shared by the right-hand selection list and the flat list selector, so both show
	        // Number and Name columns.
	        void DefaultColumnAction(IColumnBuilder<Agreement> columnBuilder)
	        {
				columnBuilder.SetDefaultColumn(agreement => agreement.Number);
				columnBuilder.SetDefaultColumn(agreement => agreement.Name);
	        }

            // Builds the filter the flat list applies to typed text. An agreement matches when its
            // Name or its Number contains the term, so "12" finds Number "A120" as well as Name
            // "Lot 12".
            DbFilter SearchFunc(string searchTerm)
            {
                return DbFilter.For<Agreement>(f => f
	                .Where(agreement => agreement.Name).Contains(searchTerm)
	                .Or(agreement => agreement.Number).Contains(searchTerm));
            }

            System.Linq.Expressions.Expression<System.Func<Agreement, object>> sortExpression = agreement => agreement.Number;

            var dialogConfiguration = new MultiSelectConfigurationBuilder<Agreement>(Language.GetLang("LANG_CHOOSE_AGREEMENT"), OnSelected, GetCurrentButtonValue(button), new RightSideConfiguration<Agreement>(DefaultColumnAction, sortExpression))
                .WithFlatListSelector(new FlatListSelectorConfiguration<Agreement>(DefaultColumnAction, SearchFunc, sortExpression))
                .Build();

            factory.ConfigureAndDisplayDialog(dialogConfiguration);

            // This local function is declared after its use and captures the button, so the
            // selection is written to the same button that opened the dialog.
            void OnSelected(IEnumerable<Agreement> selectedAgreements)
            {
                var buttonValue = buttonValueFactory.GetButtonValue<Agreement>("ChooseAgreement", selectedAgreements);
                button.SetCommandResult(buttonValue);
            }
        }

        /// <summary>
        /// Takes the first source that has data: the Agreements list already on an
        /// AgreementButtonValue, else agreements loaded by the ids in AgreementsAsString. Any other
        /// button value type gives an empty result.
        /// </summary>
        protected override IEnumerable<Agreement> GetCurrentButtonValue(GuiElementButton button)
        {
	        var currentButtonValue = button.Value as AgreementButtonValue;
	        if (currentButtonValue != null && currentButtonValue.Agreements != null)
	        {
		        return currentButtonValue.Agreements;
	        }

	        if (currentButtonValue == null || currentButtonValue.AgreementsAsString.IsNullOrEmpty())
	        {
		        return Enumerable.Empty<Agreement>();
	        }

	        var dbFilterValue = CommandUtils.CreateDbFilterValue(currentButtonValue.AgreementsAsString);
	        // If the id string yields no usable filter value, the query is skipped and nothing is
	        // preselected.
	        if (dbFilterValue.IsNullOrEmpty())
	        {
		        return Enumerable.Empty<Agreement>();
	        }

	        // Loads the agreements whose Id is in the parsed list; ids with no matching row simply
	        // produce no agreement.
	        var agreements = builderFactory.Get<Agreement>()
		        .GetItems(DbFilter.For<Agreement>(f => f.Where(x => x.Id).In(dbFilterValue)))
		        .ToList();

	        // The loaded agreements are also written back to the button as its command result, so
	        // reading the current value can change the button.
	        var buttonValue = buttonValueFactory.GetButtonValue<Agreement>("ChooseAgreement", agreements);
	        button.SetCommandResult(buttonValue);

			return agreements;
        }
    }
}
