/*
 * Code-behind for the search bar. Button clicks and the Escape and Enter keys become the Next and
 * Close events, which SearchWidgetViewModel subscribes to in its constructor. The text box takes
 * keyboard focus whenever it becomes visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Represents the view of the search field/navigation feature of a tree view.
    /// </summary>
    public partial class SearchWidgetView : IView
    {
        public SearchWidgetView()
        {
            InitializeComponent();
            textBox.IsVisibleChanged += TextBox_IsVisibleChanged;
        }

        public event Action Next;
        public event Action Close;

        /// <summary>
        /// These explicit IView members forward to the WPF DataContext and Dispatcher, so code that
        /// holds only the IView can bind to this control and marshal onto its thread.
        /// </summary>
        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher => base.Dispatcher;

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Next.Invoke();
        }

        private void ButtonBase_OnClick1(object sender, RoutedEventArgs e)
        {
            Close.Invoke();
        }

        private void SearchWidgetView_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close.Invoke();
            }

            if (e.Key == Key.Enter)
            {
                Next.Invoke();
            }
        }

        /// <summary>
        /// Shown again after a close, the search field is ready for typing without a click.
        /// </summary>
        private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (textBox.IsVisible)
                System.Windows.Input.Keyboard.Focus(textBox);
        }

        /// <summary>
        /// This tunnelling handler runs before KeyDown. Focus moves to NextButton only when the
        /// button is visible, and only after the dispatcher has finished processing the current
        /// key.
        /// </summary>
        private void SearchWidgetView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                e.Handled = true;
                if (NextButton.IsVisible)
                    Dispatcher.InvokeAsync(() => System.Windows.Input.Keyboard.Focus(NextButton));
            }
        }
    }
}
