/*
 * Lets a report button hold a multi-selection of occurrence priorities, shown and searched by
 * their Priority and Description text. Execute builds a dialog configuration and shows it: a flat
 * list, plus a chosen list seeded from the button's current value. The callback wraps the chosen
 * priorities through ButtonValueFactory under "ChoosePriority" and sets them on the button.
 * GetCurrentButtonValue returns priorities held as objects directly. Otherwise it matches a stored
 * string against the Priority text of priorities in the item cache and writes the result back to
 * the button.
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
    public class ChoosePriorityCommand : DialogCommandBase<OccurrencePriority>
    {
        private readonly MultiSelectDialogFactory<OccurrencePriority, MultiSelectDialogConfiguration<OccurrencePriority>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IItemCache itemCache;

        public ChoosePriorityCommand(
            MultiSelectDialogFactory<OccurrencePriority, MultiSelectDialogConfiguration<OccurrencePriority>> dialogFactory,
            ButtonValueFactory buttonValueFactory,
            IItemCache itemCache)
        {
            this.buttonValueFactory = buttonValueFactory;
            this.itemCache = itemCache;
            this.dialogFactory = dialogFactory;
        }

        public override void Execute(object parameter)
        {
            // Declared ahead of the parameter check but used only once it passes. It matches a
            // priority whose Priority or Description contains the term; for example, "hi" could
            // match Priority "High" or a Description containing "this".
            DbFilter SearchFilter(string searchTerm)
            {
                return DbFilter.For<OccurrencePriority>(
                    f => f.Where(p => p.Priority).Contains(searchTerm)
                        .Or(p => p.Description).Contains(searchTerm));
            }

            // Without a button, there is nowhere to store a result, so no dialog is shown.
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // Both lists show Priority, then Description.
            void ColumnSetup(IColumnBuilder<OccurrencePriority> cb)
            {
                cb.SetDefaultColumn(o => o.Priority);
                cb.SetDefaultColumn(o => o.Description);
            }

            // Building this configuration calls GetCurrentButtonValue first. A stored string is
            // therefore resolved, and stored back on the button, before the dialog is displayed.
            var configuration = new MultiSelectConfigurationBuilder<OccurrencePriority>
                    (
                        Languages.Language.GetLang("LANG_CHOOSE_PRIORITY"),
                        selectedPriorities =>
                        {
                            var buttonValue = buttonValueFactory.GetButtonValue("ChoosePriority",
                                selectedPriorities);
                            button.SetCommandResult(buttonValue);
                        },
                        GetCurrentButtonValue(button),
                        new RightSideConfiguration<OccurrencePriority>(ColumnSetup, occurrencePriority => occurrencePriority.Priority))
                    .WithFlatListSelector(new FlatListSelectorConfiguration<OccurrencePriority>(
                        ColumnSetup,
                        SearchFilter,
                        occurrencePriority => occurrencePriority.Priority))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<OccurrencePriority> GetCurrentButtonValue(GuiElementButton button)
        {
            var value = button.Value as OccurrencePriorityButtonValue;

            // Priorities already held as objects are returned unchanged, without consulting the
            // cache.
            if (value?.OccurrencePriorities != null)
            {
                return value.OccurrencePriorities;
            }

            // A missing value or an empty stored string means nothing is preselected.
            if (value == null || value.OccurrencePrioritiesAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<OccurrencePriority>();
            }


            // The parts of the stored string are compared with Priority text, not with
            // Description.
            var priorities = CommandUtils.SplitFilterValue(value.OccurrencePrioritiesAsString);

            if (!priorities.Any())
            {
                return Enumerable.Empty<OccurrencePriority>();
            }

            // A cached priority is kept once if its Priority equals any part, ignoring case under
            // the current culture. For parts "high" and "LOW", priorities "High" and "Low" are
            // returned in cache order. Parts with no cached match vanish without notice.
            var occurrencePriorities = itemCache.Items<OccurrencePriority>()
                .Where(op => priorities.Any(pri => string.Equals(op.Priority, pri,
                    System.StringComparison.CurrentCultureIgnoreCase))).ToList();

            // Replaces the stored string form on the button with one built from the matched
            // priorities.
            var buttonValue = buttonValueFactory.GetButtonValue("ChoosePriority", occurrencePriorities);
            button.SetCommandResult(buttonValue);

            return occurrencePriorities;
        }
    }
}
