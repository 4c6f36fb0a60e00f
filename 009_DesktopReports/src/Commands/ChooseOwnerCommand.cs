/*
 * Lets a report button hold a multi-selection of occurrence owners, shown and searched by Name.
 * Execute configures and shows a dialog: its flat list searches by Name, and its chosen list
 * starts with the button's current owners. The chosen owners are wrapped by ButtonValueFactory
 * under "ChooseOwner" and set on the button. GetCurrentButtonValue uses owners held as objects
 * directly. Otherwise it matches a stored string of names against the owners in the item cache,
 * without a database query.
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
    public class ChooseOwnerCommand : DialogCommandBase<OccurrenceOwner>
    {
        private readonly MultiSelectDialogFactory<OccurrenceOwner, MultiSelectDialogConfiguration<OccurrenceOwner>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IItemCache itemCache;

        public ChooseOwnerCommand(
            MultiSelectDialogFactory<OccurrenceOwner, MultiSelectDialogConfiguration<OccurrenceOwner>> dialogFactory,
            ButtonValueFactory buttonValueFactory,
            IItemCache itemCache)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.itemCache = itemCache;
        }
        public override void Execute(object parameter)
        {
            // Any parameter that is not a button ends the command without showing a dialog.
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // Owners have a single column, Name, in both the selection list and the chosen list.
            void ColumnSetup(IColumnBuilder<OccurrenceOwner> columnBuilder)
            {
                columnBuilder.SetDefaultColumn(tenderGroup => tenderGroup.Name);
            }

            // Matches owners whose Name contains the search term.
            DbFilter SearchFilter(string searchTerm)
            {
                return DbFilter.For<OccurrenceOwner>(f => f.Where(tenderGroup => tenderGroup.Name)
                    .Contains(searchTerm));
            }

            // GetCurrentButtonValue runs while this configuration is built, so a stored name
            // string is resolved and written back to the button before the dialog appears.
            var configuration = new MultiSelectConfigurationBuilder<OccurrenceOwner>
                    (
                        Languages.Language.GetLang("LANG_CHOOSE_OWNER"),
                        selectedOwners =>
                        {
                            var buttonValue = buttonValueFactory.GetButtonValue("ChooseOwner",
                                selectedOwners);
                            button.SetCommandResult(buttonValue);
                        },
                        GetCurrentButtonValue(button),
                        new RightSideConfiguration<OccurrenceOwner>(ColumnSetup, tenderGroup => tenderGroup.Name))
                    .WithFlatListSelector(new FlatListSelectorConfiguration<OccurrenceOwner>(
                        ColumnSetup,
                        SearchFilter,
                        tenderGroup => tenderGroup.Name))
                .Build();

            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<OccurrenceOwner> GetCurrentButtonValue(GuiElementButton button)
        {
            var value = button.Value as OccurrenceOwnerButtonValue;

            // Owners already held as objects need no lookup, and the button is left untouched.
            if (value?.OccurrenceOwners != null)
            {
                return value.OccurrenceOwners;
            }

            if (value == null || value.OccurrenceOwnersAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<OccurrenceOwner>();
            }


            // The parts returned for the stored string are treated as owner names. If there are no
            // parts, the result is no owners.
            var occurrenceOwnerNames = CommandUtils.SplitFilterValue(value.OccurrenceOwnersAsString);

            if (!occurrenceOwnerNames.Any())
            {
                return Enumerable.Empty<OccurrenceOwner>();
            }

            // Each cached owner is kept at most once, in cache order, if its Name equals any part,
            // ignoring case under the current culture. For parts "north" and "North", an owner
            // named "NORTH" appears once. Parts with no matching cached owner are dropped
            // silently.
            var occurrenceOwners = itemCache.Items<OccurrenceOwner>()
                .Where(oo => occurrenceOwnerNames.Any(name => string.Equals(oo.Name, name,
                    System.StringComparison.CurrentCultureIgnoreCase))).ToList();

            // Writes the matched owners back to the button in the keyed form the dialog callback
            // uses.
            var buttonValue = buttonValueFactory.GetButtonValue("ChooseOwner", (IEnumerable<OccurrenceOwner>)occurrenceOwners);
            button.SetCommandResult(buttonValue);

            return occurrenceOwners;
        }
    }
}
