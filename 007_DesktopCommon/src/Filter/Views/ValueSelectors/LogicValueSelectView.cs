/*
 * Yes/No combo box filled with the two localized labels. Value is true when the yes label is
 * selected, and SetValue maps a boolean or text onto one of the labels.
 */
using System;
using System.Linq;
using Frontend.WPF.View;
using System.Windows.Controls;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class LogicValueSelectView : ComboBox, IValueSelector
    {

        #region Fields

        readonly string yes = Languages.Language.GetLang("LANG_YES");
        readonly string no = Languages.Language.GetLang("LANG_ANSWER_NO");

        #endregion

        #region Accesors

        public WeakEvent ValueChanged { get; set; }

        public object Value { get { return SelectedItem.ToString() == yes; } }

        #endregion

        #region Constructors

        public LogicValueSelectView()
        {
            ItemsSource = new[] { yes, no };
            // Yes is preselected before SelectionChanged is hooked, so a fresh selector reports
            // true without firing.
            SelectedIndex = 0;
            SelectionChanged += LogicValueSelectViewSelectionChanged;
            ValueChanged = new WeakEvent();
        }

        #endregion

        #region IValueSelector Members

        public void SetValue(object value)
        {
            string valueString;

            if (value is string)
            {
                var s = (string)value;
                // Text matching a label, ignoring case under the current culture, selects that
                // label; other text goes through Convert.ToBoolean, so "True" or "false" also
                // work.
                if (s.Equals(yes, StringComparison.CurrentCultureIgnoreCase))
                    valueString = yes;
                else if (s.Equals(no, StringComparison.CurrentCultureIgnoreCase))
                    valueString = no;
                else
                {
                    var valueAsBool = Convert.ToBoolean(s);
                    valueString = valueAsBool ? yes : no;
                }
            }
            else
                valueString = (bool)value ? yes : no;

            // Setting SelectedItem to a different label raises SelectionChanged, which fires
            // ValueChanged.
            SelectedItem = ItemsSource.Cast<string>().FirstOrDefault(x => x == valueString);
        }

        public void SetReadOnly(bool isReadOnly)
        {
            IsEnabled = !isReadOnly;
        }

        #endregion

        void LogicValueSelectViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ValueChanged.Fire();
        }

    }
}
