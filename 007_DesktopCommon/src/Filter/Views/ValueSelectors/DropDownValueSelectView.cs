/*
 * Combo box for choosing among an attribute's value choices, shown through the definition's
 * display member path. Items are compared and reported by key: the id attribute value for database
 * items, otherwise the item itself.
 */
using System;
using System.Linq;
using Frontend.WPF.View;
using System.Windows.Controls;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using DbParametricItem = Infrastructure.ORM.DbParametricItem;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class DropDownValueSelectView : ComboBox, IValueSelector
    {
        #region Accessors

        readonly IDisplayablePropertyDefinition definition;

        public object Value
        {
            get { return GetKeyValue(SelectedItem); }
        }

        public WeakEvent ValueChanged { get; set; }


        #endregion

        #region Constructors

        public DropDownValueSelectView(IDisplayablePropertyDefinition definition)
        {
            this.definition = definition;
            DisplayMemberPath = definition.DisplayMemberPath;
            ItemsSource = definition.ValueChoices;
            // The first choice is preselected before SelectionChanged is hooked, so construction
            // fires nothing.
            SelectedIndex = 0;
            SelectionChanged += OnSelectionChanged;
            ValueChanged = new WeakEvent();
        }

        #endregion

        #region IValueSelector Members

        public void SetValue(object value)
        {
            object keyValue = value;
            // Integer-stored attributes coerce the incoming value to an int key: null becomes 0,
            // an int is kept, "12" becomes 12 and unparsable text becomes 0.
            if (definition.AttributeType.StorageType == AttributeStorageType.INTEGER)
            {
                if (value == null)
                {
                    keyValue = 0;
                }
                else if (value is int)
                {
                    keyValue = value;
                }
                else
                {
                    int result;
                    keyValue = int.TryParse(value.ToString(), out result) ? result : 0;
                }
            }

            // With no matching key the selection is cleared and Value becomes null.
            SelectedItem = ItemsSource == null ? null : ItemsSource.Cast<object>()
                .FirstOrDefault(x => GetKeyValue(x).Equals(keyValue));

            // Fired here as well, so listeners hear of a SetValue even when the selection does not
            // change.
            ValueChanged.Fire();
        }

        public void SetReadOnly(bool isReadOnly)
        {
            IsEnabled = !isReadOnly;
        }

        #endregion

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ValueChanged.Fire();
        }

        object GetKeyValue(object item)
        {
            var parametricItem = item as DbParametricItem;
            return parametricItem != null ? parametricItem.GetIdAttribute().Value : item;
        }

    }
}
