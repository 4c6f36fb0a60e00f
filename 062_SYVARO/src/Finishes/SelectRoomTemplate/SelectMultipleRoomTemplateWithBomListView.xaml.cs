/*
 * Code-behind for the room template selection window; once the XAML is built, it focuses the
 * search box so the user can type at once.
 */
using System.Windows;
using System.Windows.Controls;

namespace SYVARO.Finishes.SelectRoomTemplate
{
    /// <summary>
    /// Interaction logic for SelectMultipleRoomTemplatesWithItemListView.xaml
    /// </summary>
    public partial class SelectMultipleRoomTemplatesWithItemListView : System.Windows.Window
    {
        public SelectMultipleRoomTemplatesWithItemListView()
        {
            InitializeComponent();
            this.SearchBox.Focus();
        }
    }
}
