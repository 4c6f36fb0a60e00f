/*
 * Lets the user pick several tenders from a flat, searchable list and stores the choice on the
 * report button that opened the dialog. Execute builds the columns, search filter and sort locally
 * on each call, then passes GetCurrentButtonValue's result as the preselection. That method either
 * returns tenders already held on the button or loads them by id from their stored text. When it
 * loads them, it writes them back as the button's result before the dialog appears.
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

namespace Desktop.Reports.Commands
{
    public class ChooseTenderCommand : DialogCommandBase<Tender>
    {
        private readonly MultiSelectDialogFactory<Tender, MultiSelectDialogConfiguration<Tender>> factory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseTenderCommand(MultiSelectDialogFactory<Tender, MultiSelectDialogConfiguration<Tender>> factory,
            ButtonValueFactory buttonValueFactory, IDbItemBuilderFactory builderFactory)
        {
            this.factory = factory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        public override void Execute(object parameter)
        {
            // Anything other than a GuiElementButton makes the command a no-op.
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

            // Number and Name are the default columns for both the flat list and the right-hand
            // panel.
            Action<IColumnBuilder<Tender>> SetDefaultColumns = columnBuilder =>
            {
                columnBuilder.SetDefaultColumn(tender => tender.Number);
                columnBuilder.SetDefaultColumn(tender => tender.Name);
            };

            // A tender matches when its name or its number contains the typed term; for example
            // "12" finds a tender numbered "A-123".
            DbFilter SearchFilter(string searchTerm)
            {
                return DbFilter.For<Tender>(
                    f => f.Where(tender => tender.Name).Contains(searchTerm)
                        .Or(tender => tender.Number).Contains(searchTerm));
            }

            // Both the list and the right-hand panel sort by tender number.
            System.Linq.Expressions.Expression<Func<Tender, object>> sortExpression = tender => tender.Number;

            MultiSelectDialogConfiguration<Tender> configuration = new MultiSelectConfigurationBuilder<Tender>(
                    Language.GetLang("LANG_CHOOSE_TENDER"),
                    selectedTenders =>
                    {
                        // The literal key "ChooseTender" is also used in GetCurrentButtonValue;
                        // both must stay identical so confirmed and restored values are built
                        // alike.
                        IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseTender", selectedTenders);
                        button.SetCommandResult(buttonValue);
                    },
                    GetCurrentButtonValue(button),
                    new RightSideConfiguration<Tender>(SetDefaultColumns, sortExpression))
                .WithFlatListSelector(new FlatListSelectorConfiguration<Tender>(SetDefaultColumns, SearchFilter, sortExpression))
                .Build();


            factory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<Tender> GetCurrentButtonValue(GuiElementButton button)
        {
            var tenders = button.Value as TenderButtonValue;
            // Tenders already materialised on the button are returned without a query.
            if (tenders?.Tenders != null)
            {
                return tenders.Tenders;
            }
            // No value, a non-tender value, or empty stored text means nothing is preselected.
            if (tenders == null || tenders.TendersAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<Tender>();
            }

            var dbFilterValue = CommandUtils.CreateDbFilterValue(tenders.TendersAsString);
            if (dbFilterValue.IsNullOrEmpty())
            {
                return Enumerable.Empty<Tender>();
            }

            // Stored text is treated as tender ids; ToList runs the query once so the same list is
            // saved on the button and returned.
            var items = builderFactory
                .Get<Tender>()
                .GetItems(DbFilter.For<Tender>(f => f.Where(x => x.Id).In(dbFilterValue)))
                .ToList();
            var buttonValue = buttonValueFactory.GetButtonValue("ChooseTender", items);
            button.SetCommandResult(buttonValue);
            return items;
        }
    }
}
