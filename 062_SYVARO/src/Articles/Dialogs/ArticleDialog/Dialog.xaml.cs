using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.Dialogs;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    /// <summary>
    /// Interaction logic for Dialog.xaml
    /// </summary>
    public partial class Dialog : DialogWindow
    {
        /// <summary>
        /// Moves focus to the first focusable control once the window is loaded, so keyboard input
        /// goes straight into the dialog.
        /// </summary>
        public Dialog()
        {
            InitializeComponent();

            // Set focus after showing
            this.Loaded += (sender, e) => this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
