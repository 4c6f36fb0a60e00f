/*
 * Holds the orders selected for a report, either as Order objects from a dialog or as stored text.
 * It derives a label and a report option under a fixed key and command id, and both getters check
 * the text first.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
    public class OrderButtonValue : ButtonValue
    {
        public IEnumerable<Order> Orders { get; private set; }

        public string OrdersAsString { get; private set; }

        public override string Key => "order-selection";

        /// <summary>
        /// Objects are shown as "Number - Name" pairs joined by ", ", so order 12 named Main gives
        /// "12 - Main".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!OrdersAsString.IsNullOrEmpty())
                    return Language.GetLang("LANG_SELECTED");

                if (!Orders.IsNullOrEmpty())
                    return string.Join(", ", Orders.Select(o => o.Number + " - " + o.Name));

                return string.Empty;
            }
        }

        /// <summary>
        /// Order Ids are joined without spaces, so Ids 5 and 8 give "5,8". Stored text passes
        /// through unchanged.
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (!OrdersAsString.IsNullOrEmpty())
                    return OrdersAsString;

                if (!Orders.IsNullOrEmpty())
                    return string.Join(",", Orders.Select(o => o.Id.ToString()));

                return string.Empty;
            }
        }

        public override bool IsEmpty => OrdersAsString.IsNullOrEmpty() && Orders.IsNullOrEmpty();

        private OrderButtonValue(
            IEnumerable<Order> orders,
            string ordersAsString)
            : base("ChooseOrder")
        {
            Orders = orders;
            OrdersAsString = ordersAsString;
        }

        public static OrderButtonValue FromDialogSelection(IEnumerable<Order> orders)
        {
            return new OrderButtonValue(orders, null);
        }

        public static OrderButtonValue FromStringValue(string ordersAsString)
        {
            return new OrderButtonValue(null, ordersAsString);
        }
        /// <summary>
        /// Switches to the text form and discards the Order objects.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.Orders = null;
            this.OrdersAsString = textValue;
        }
    }
}
