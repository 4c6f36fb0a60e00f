/*
 * View for the number input dialog. Once its input box has loaded, it focuses the box and selects
 * the content, so typing replaces the initial value.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs
{
    public partial class NumberInputView : IView
    {
        public NumberInputView(Window owner) : base(owner)
        {
            InitializeComponent();
            InputBox.Loaded += InputBoxLoaded;
        }

        private void InputBoxLoaded(object param, RoutedEventArgs args)
        {
            InputBox.Focus();
            InputBox.SelectAll();
        }
    }
}
