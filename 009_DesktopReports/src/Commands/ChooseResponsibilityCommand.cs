/*
 * Lets a report button hold a multi-selection of responsibilities, each shown by Code and Name.
 * Execute shows a dialog whose flat list searches Code and Name and whose chosen list starts from
 * the button's current responsibilities. The dialog callback wraps the selection through
 * ButtonValueFactory under "ChooseResponsibility" and sets it on the button. GetCurrentButtonValue
 * returns responsibilities held as objects directly. Otherwise it matches a stored string against
 * responsibility codes in the item cache and writes the matches back to the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Desktop.Reports.Commands;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;
using Infrastructure.Extensions;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Reports.Commands
{
    public class ChooseResponsibilityCommand : DialogCommandBase<Responsibility>
    {
        private readonly MultiSelectDialogFactory<Responsibility, MultiSelectDialogConfiguration<Responsibility>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IItemCache itemCache;

        public ChooseResponsibilityCommand(
            MultiSelectDialogFactory<Responsibility, MultiSelectDialogConfiguration<Responsibility>> dialogFactory,
            ButtonValueFactory buttonValueFactory,
            IItemCache itemCache)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.itemCache = itemCache;
        }

        public override void Execute(object parameter)
        {
            // Declared before the parameter check but reached only after it. It matches a
            // responsibility whose Code or Name contains the search term; for example, "FIN" finds
            // Code "FIN01" as well as any Name containing "FIN".
            DbFilter SearchFilter(string searchTerm)
            {
                return DbFilter.For<Responsibility>(
                    f => f.Where(responsibility => responsibility.Code)
                        .Contains(searchTerm).Or(responsibility => responsibility.Name).Contains(searchTerm));
            }

            // A non-button parameter ends the command with no dialog and no change.
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // Both the selection list and the chosen list show Code, then Name.
            void ColumnSetup(IColumnBuilder<Responsibility> columnBuilder)
            {
                columnBuilder.SetDefaultColumn(responsibility => responsibility.Code);
                columnBuilder.SetDefaultColumn(responsibility => responsibility.Name);
            }

            // GetCurrentButtonValue runs here, before the dialog is displayed, so a stored code
            // string is resolved and written back to the button on every Execute.
            var configuration = new MultiSelectConfigurationBuilder<Responsibility>
                    (
                        Languages.Language.GetLang("LANG_CHOOSE_RESPONSIBILITY"),
                        selectedResponsibilities =>
                        {
                            var buttonValue = buttonValueFactory.GetButtonValue("ChooseResponsibility",
                                selectedResponsibilities);
                            button.SetCommandResult(buttonValue);
                        },
                        GetCurrentButtonValue(button),
                        new RightSideConfiguration<Responsibility>(ColumnSetup, responsibility => responsibility.Name))
                    .WithFlatListSelector(new FlatListSelectorConfiguration<Responsibility>(
                        ColumnSetup,
                        SearchFilter,
                        responsibility => responsibility.Name))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<Responsibility> GetCurrentButtonValue(GuiElementButton button)
        {
            var value = button.Value as ResponsibilityButtonValue;

            // Responsibilities already held as objects are used as they are, with no cache lookup.
            if (value?.Responsibilities != null)
            {
                return value.Responsibilities;
            }

            // With no value, or an empty stored string, nothing is preselected.
            if (value == null || value.ResponsibilitiesAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<Responsibility>();
            }


            // The parts of the stored string are treated as responsibility codes, not names, so
            // only Code is compared below.
            var responsibilityCodes = CommandUtils.SplitFilterValue(value.ResponsibilitiesAsString);

            if (!responsibilityCodes.Any())
            {
                return Enumerable.Empty<Responsibility>();
            }

            // Each cached responsibility is kept at most once, in cache order, if its Code equals
            // any part, ignoring case under the current culture. For parts "fin01" and "FIN01",
            // Code "Fin01" appears once. Codes missing from the cache are dropped without notice.
            var responsibilities = itemCache.Items<Responsibility>()
                .Where(r => responsibilityCodes.Any(rc => string.Equals(r.Code, rc,
                    System.StringComparison.CurrentCultureIgnoreCase))).ToList();


            // Stores the matches on the button in the same keyed form the dialog callback
            // produces, replacing the string form.
            var buttonValue = buttonValueFactory.GetButtonValue("ChooseResponsibility", responsibilities);
            button.SetCommandResult(buttonValue);

            return responsibilities;

        }
    }
}
