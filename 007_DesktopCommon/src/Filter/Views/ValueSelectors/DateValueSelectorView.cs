/*
 * Date picker used as a filter value input, exposing the selected date as Value and firing
 * ValueChanged whenever the selection changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Infrastructure.Notification;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class DateValueSelectorView : DatePicker, IValueSelector
    {
        #region Accessors

        public WeakEvent ValueChanged { get; set; }

        /// <summary>
        /// Value is the nullable SelectedDate, so it is null when no date is chosen.
        /// </summary>
        public object Value { get { return SelectedDate; } }

        #endregion

        #region Constructors

        public DateValueSelectorView()
        {
            Focusable = false;
            SelectedDateChanged += DatePickerSelectedDateChanged;
            ValueChanged = new WeakEvent();
        }

        #endregion

        #region IValueSelector Members

        public void SetValue(object value)
        {
            if (value == null)
            {
                SelectedDate = null;
                return;
            }
            
            if (value is DateTime)
            {
                SelectedDate = (DateTime) value;
                return;
            }

            // Values that are neither null nor DateTime, such as stored strings, are converted
            // with DateTimeConverter; a null conversion result leaves the previous date in place.
            var converter = new DateTimeConverter();
            var convertedValue = converter.ConvertFrom(value);
            if (convertedValue != null)
                SelectedDate = (DateTime)convertedValue;
        }

        public void SetReadOnly(bool isReadOnly)
        {
            IsEnabled = !isReadOnly;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Every change, including one made by SetValue, fires ValueChanged.
        /// </summary>
        void DatePickerSelectedDateChanged(object sender, SelectionChangedEventArgs args) { ValueChanged.Fire(); }

        #endregion
        
    }
}
