/*
 * Plain text box used as the fallback filter value input; Value is its text, and every text change
 * fires ValueChanged.
 */
using System.Windows.Controls;
using Frontend.WPF.View;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Infrastructure.Notification;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class TextValueSelectorView : TextBox, IValueSelector
    {

        #region Accessors

        public WeakEvent ValueChanged { get; set; }

        public object Value { get { return Text; } }

        #endregion

        #region Constructors

        public TextValueSelectorView()
        {
            TextAlignment = System.Windows.TextAlignment.Left;
            TextChanged += TextValueSelectorViewTextChanged;
            ValueChanged = new WeakEvent();
        } 
        #endregion

        #region IValueSelector Members

        public void SetValue(object value)
        {
            // Null is shown as empty text, and the resulting TextChanged fires ValueChanged when
            // the text actually changes.
            Text = (value ?? string.Empty).ToString();
        }

        public void SetReadOnly(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        #endregion

        void TextValueSelectorViewTextChanged(object sender, TextChangedEventArgs e)
        {
            ValueChanged.Fire();
        }

    }
}
