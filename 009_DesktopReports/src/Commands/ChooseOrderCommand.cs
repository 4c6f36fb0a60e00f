/*
 * Lets a report button hold a multi-selection of orders. Execute builds a dialog configuration and
 * shows it: a searchable flat list of orders, plus a chosen list seeded from the button's current
 * value. GetCurrentButtonValue reads that value either as ready order objects or as a stored
 * string of ids, which it resolves through a database query. In both paths the selection is
 * wrapped by ButtonValueFactory under the key "ChooseOrder" and handed to the button with
 * SetCommandResult, so stored values and dialog results share one form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;
using Infrastructure.Extensions;

namespace Desktop.Reports.Commands
{
    public class ChooseOrderCommand : DialogCommandBase<Order>
    {
        private readonly MultiSelectDialogFactory<Order, MultiSelectDialogConfiguration<Order>> factory;
        private readonly ButtonValueFactory buttonValueFactory;
        private readonly IDbItemBuilderFactory builderFactory;

        public ChooseOrderCommand(
            MultiSelectDialogFactory<Order, MultiSelectDialogConfiguration<Order>> factory,
            ButtonValueFactory buttonValueFactory,
            IDbItemBuilderFactory builderFactory)
        {
            this.factory = factory;
            this.buttonValueFactory = buttonValueFactory;
            this.builderFactory = builderFactory;
        }

        public override void Execute(object parameter)
        {
            // Any other parameter leaves the dialog unshown and the button unchanged.
            if (!(parameter is GuiElementButton button))
            {
                return;
            }

            // Shared by the chosen list and the flat list, so both show Number, then Name.
            void ColumnSetup(IColumnBuilder<Order> columnBuilder)
            {
                columnBuilder.SetDefaultColumn(order => order.Number);
                columnBuilder.SetDefaultColumn(order => order.Name);
            }

            // The current value is resolved while this configuration is built, before the dialog
            // is displayed. A stored id string is therefore queried, and written back to the
            // button, on every Execute.
            var configuration = new MultiSelectConfigurationBuilder<Order>
                    (
                        Languages.Language.GetLang("LANG_CHOOSE_ORDER"),
                        selectedOrders =>
                        {
                            // Receives the selection and stores it on the button in the same keyed
                            // form that GetCurrentButtonValue produces.
                            var buttonValue = buttonValueFactory.GetButtonValue("ChooseOrder",
                                selectedOrders);
                            button.SetCommandResult(buttonValue);
                        },
                        GetCurrentButtonValue(button),
                        new RightSideConfiguration<Order>(ColumnSetup, order => order.Number))
                    .WithFlatListSelector(new FlatListSelectorConfiguration<Order>(
                        ColumnSetup,
                        SearchFunc,
                        order => order.Number))
                .Build();

            factory.ConfigureAndDisplayDialog(configuration);

            // As a local function, this can be referenced above its declaration. Its filter
            // matches an order whose Name or whose Number contains the term; for example, "12"
            // finds numbers 120 and 512.
            DbFilter SearchFunc(string searchTerm)
            {
                return DbFilter.For<Order>(f => f.Where(order => order.Name).Contains(searchTerm).Or(order => order.Number)
                    .Contains(searchTerm));
            }
        }

        protected override IEnumerable<Order> GetCurrentButtonValue(GuiElementButton button)
        {
            var value = button.Value as OrderButtonValue;

            // Orders already held as objects are returned as they are, with no query and no button
            // update.
            if (value?.Orders != null)
            {
                return value.Orders;
            }

            if (value == null || value.OrdersAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<Order>();
            }

            // Turns the stored id string into the value for the Id In filter. If that value is
            // empty, no orders are returned and no query runs.
            var orderIdFilter = CommandUtils.CreateDbFilterValue(value.OrdersAsString);

            if (orderIdFilter.IsNullOrEmpty())
            {
                return Enumerable.Empty<Order>();
            }

            var orders = builderFactory.Get<Order>().GetItems(DbFilter.For<Order>(
                f => f.Where(x => x.Id).In(orderIdFilter))).ToList();

            // Stores the loaded orders back on the button in the form the dialog callback uses,
            // replacing the string form.
            var buttonValue = buttonValueFactory.GetButtonValue("ChooseOrder", (IEnumerable<Order>)orders);
            button.SetCommandResult(buttonValue);

            return orders;
        }
    }
}
