/*
 * Lets the user pick budget groups in a multi-select dialog with a flat, searchable list. Execute
 * builds the search filter, sort order and columns as locals and seeds the dialog with the
 * button's current selection. The dialog's callback writes the chosen groups back to the button
 * under the "ChooseBudgetGroup" key. GetCurrentButtonValue returns groups already held by the
 * button, or resolves codes from the stored string against the in-memory item cache rather than
 * the database.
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
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Reports.Commands
{
    public class ChooseBudgetGroupCommand : DialogCommandBase<BudgetGroup>
    {
        private readonly MultiSelectDialogFactory<BudgetGroup, MultiSelectDialogConfiguration<BudgetGroup>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IItemCache itemCache;

        public ChooseBudgetGroupCommand(
            MultiSelectDialogFactory<BudgetGroup, MultiSelectDialogConfiguration<BudgetGroup>> dialogFactory,
            ButtonValueFactory buttonValueFactory,
            IItemCache itemCache)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.itemCache = itemCache;
        }

        public override void Execute(object parameter)
        {
            // A search term matches when it is contained in either Name or Code. For example, "12"
            // finds a group with code "A12" and also one whose name contains "12".
            DbFilter SearchFilter(string searchTerm)
            {
                return DbFilter.For<BudgetGroup>(f => f.Where(budgetGroup => budgetGroup.Name)
                    .Contains(searchTerm)
                    .Or(budgetGroup => budgetGroup.Code)
                    .Contains(searchTerm));
            }

            // Both the chosen list and the flat list sort by Code.
            Expression<Func<BudgetGroup, object>> sortExpression = tenderGroup => tenderGroup.Code;
            // Sets Code and Name as the default columns, which the right side and the flat list
            // share.
            Action<IColumnBuilder<BudgetGroup>> defaultColumnsSetup = columnBuilder =>
            {
                columnBuilder.SetDefaultColumn(budgetGroup => budgetGroup.Code);
                columnBuilder.SetDefaultColumn(budgetGroup => budgetGroup.Name);
            };

            // The locals above are built before this check, but they are used only after it
            // passes.
            if (!(parameter is GuiElementButton button))
            {
                return;
            }
            
            var configuration = new MultiSelectConfigurationBuilder<BudgetGroup>(Languages.Language.GetLang("LANG_CHOOSE_BUDGET_GROUP"),
                selectedBudgetGroups => { 
                    var buttonValue = buttonValueFactory.GetButtonValue("ChooseBudgetGroup", selectedBudgetGroups);
                    button.SetCommandResult(buttonValue);
                },
                GetCurrentButtonValue(button),
                 new RightSideConfiguration<BudgetGroup>(defaultColumnsSetup, sortExpression))
                .WithFlatListSelector(new FlatListSelectorConfiguration<BudgetGroup>(defaultColumnsSetup, 
                    SearchFilter, sortExpression))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<BudgetGroup> GetCurrentButtonValue(GuiElementButton button)
        {
            var budgetGroupButtonValue = button.Value as BudgetGroupButtonValue;

            if (budgetGroupButtonValue?.BudgetGroups != null)
            {
                return budgetGroupButtonValue.BudgetGroups;
            }

            if (budgetGroupButtonValue == null || budgetGroupButtonValue.BudgetGroupsAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<BudgetGroup>();
            }

            // Splits the stored string into codes; if there are no codes, the result is empty and
            // the cache is not touched.
            var budgetGroupCodes = CommandUtils.SplitFilterValue(budgetGroupButtonValue.BudgetGroupsAsString);
            if (!budgetGroupCodes.Any())
            {
                return Enumerable.Empty<BudgetGroup>();
            }

            // Compares codes case-insensitively under the current culture, so "ab" matches "AB".
            // Codes that are not in the cache are dropped. The result follows the cache's order,
            // not the string's, and a code listed twice still yields each group only once.
            var budgetGroups = itemCache.Items<BudgetGroup>()
                .Where(bg => budgetGroupCodes.Any(bgc => string.Equals(bg.Code, bgc,StringComparison.CurrentCultureIgnoreCase)))
                .ToList();

            // Stores the resolved groups on the button under the same key the dialog callback
            // uses.
            IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseBudgetGroup", budgetGroups);
            button.SetCommandResult(buttonValue);

            return budgetGroups;
        }
    }
}
