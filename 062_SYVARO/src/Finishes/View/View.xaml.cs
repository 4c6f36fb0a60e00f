/*
 * Code-behind for the finishes view; once it is loaded, it gives both logical and keyboard focus
 * to its List.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYVARO.Finishes.View
{
    public partial class View : UserControl
    {
        public View()
        {
            this.InitializeComponent();

            // Focus is set on Loaded and not in the constructor, since the control is not yet in
            // the visual tree there.
            this.Loaded += ViewLoaded;
        }

        void ViewLoaded(object sender, RoutedEventArgs e)
        {
            this.List.Focus();
            Keyboard.Focus(this.List);
        }
    }
}
