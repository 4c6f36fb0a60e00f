/*
 * Lets the user pick several tender groups from a flat, searchable list and stores the choice on
 * the report button that opened the dialog. Execute sets up columns, a search filter on name or
 * code, and a code sort, then passes GetCurrentButtonValue's result as the preselection. That
 * method returns groups already held on the button, or loads them by id from the button's stored
 * text and writes them back as its result. Since this happens while the configuration is built,
 * any such write-back precedes the dialog being shown.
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
    public class ChooseTenderGroupCommand : DialogCommandBase<TenderGroup>
    {
        private readonly MultiSelectDialogFactory<TenderGroup, MultiSelectDialogConfiguration<TenderGroup>> dialogFactory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseTenderGroupCommand(MultiSelectDialogFactory<TenderGroup, MultiSelectDialogConfiguration<TenderGroup>> dialogFactory,
            ButtonValueFactory buttonValueFactory, IDbItemBuilderFactory builderFactory)
        {
            this.dialogFactory = dialogFactory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        public override void Execute(object parameter)
        {
            // A parameter that is not a GuiElementButton ends the command without effect.
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

            // Code and Name are the default columns in both the flat list and the right-hand
            // panel.
            Action<IColumnBuilder<TenderGroup>> SetDefaultColumns = columnBuilder =>
            {
                columnBuilder.SetDefaultColumn(tenderGroup => tenderGroup.Code);
                columnBuilder.SetDefaultColumn(tenderGroup => tenderGroup.Name);
            };

            // A group matches when its name or its code contains the search term; for example "BU"
            // finds a group coded "BUILD".
            DbFilter SearchFilter(string searchTerm)
            {
                return DbFilter.For<TenderGroup>(
                    f => f.Where(tenderGroup => tenderGroup.Name).Contains(searchTerm)
                        .Or(tenderGroup => tenderGroup.Code).Contains(searchTerm));
            }

            // Both panels order groups by code.
            System.Linq.Expressions.Expression<Func<TenderGroup, object>> sortExpression = tenderGroup => tenderGroup.Code;

            MultiSelectDialogConfiguration<TenderGroup> configuration = new MultiSelectConfigurationBuilder<TenderGroup>(
                    Language.GetLang("LANG_CHOOSE_TENDER_GROUP"),
                    selectedTenderGroups =>
                    {
                        // The literal key "ChooseTenderGroup" is repeated in
                        // GetCurrentButtonValue; both must stay identical so confirmed and
                        // restored values are built the same way.
                        IButtonValue buttonValue = buttonValueFactory.GetButtonValue("ChooseTenderGroup", selectedTenderGroups);
                        button.SetCommandResult(buttonValue);
                    },
                    GetCurrentButtonValue(button),
                    new RightSideConfiguration<TenderGroup>(SetDefaultColumns, sortExpression))
                .WithFlatListSelector(new FlatListSelectorConfiguration<TenderGroup>(SetDefaultColumns, SearchFilter, sortExpression))
                .Build();


            dialogFactory.ConfigureAndDisplayDialog(configuration);
        }

        protected override IEnumerable<TenderGroup> GetCurrentButtonValue(GuiElementButton button)
        {
            var tenderGroups = button.Value as TenderGroupButtonValue;
            // Groups already materialised on the button are returned directly, skipping the
            // database.
            if (tenderGroups?.TenderGroups != null)
            {
                return tenderGroups.TenderGroups;
            }
            // A missing or non-tender-group value, or one without stored text, gives an empty
            // preselection.
            if (tenderGroups == null || tenderGroups.TenderGroupsAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<TenderGroup>();
            }

            var dbFilterValue = CommandUtils.CreateDbFilterValue(tenderGroups.TenderGroupsAsString);
            // An empty result from the conversion also gives no preselection, so no query is
            // issued.
            if (dbFilterValue.IsNullOrEmpty())
            {
                return Enumerable.Empty<TenderGroup>();
            }

            // Stored text is read as group ids; ToList evaluates the query once so one list is
            // both stored and returned.
            var items = builderFactory
                .Get<TenderGroup>()
                .GetItems(DbFilter.For<TenderGroup>(f => f.Where(x => x.Id).In(dbFilterValue)))
                .ToList();
            var buttonValue = buttonValueFactory.GetButtonValue("ChooseTenderGroup", items);
            // The loaded groups replace the button's result under the same key as the confirm
            // callback.
            button.SetCommandResult(buttonValue);
            return items;
        }
    }
}
