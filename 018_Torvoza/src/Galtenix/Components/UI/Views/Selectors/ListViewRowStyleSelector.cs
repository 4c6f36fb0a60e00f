/*
 * Chooses the row style: a row with no data, or whose data is exactly an OtherTypeInstance, gets
 * the disabled style, and every other row gets the enabled one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;

namespace Galtenix.Components.UI.Views.Selectors
{
    public class ListViewRowStyleSelector : StyleSelector
    {
        private Type[] disabledTypes = new[]
        {
            typeof (OtherTypeInstance)
        };

        public Style EnabledRowStyle { get; set; }
        public Style DisabledRowStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var row = item as IListViewRow;
            if (row == null || row.Data == null) return DisabledRowStyle;

            var type = row.Data.GetType();
            // Contains compares exact types, so a subclass of OtherTypeInstance gets the enabled
            // style.
            if (disabledTypes.Contains(type)) return DisabledRowStyle;
            return EnabledRowStyle;
        }
    }
}
