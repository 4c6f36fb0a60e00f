/*
 * Code-behind for the user list control; it only builds its XAML-defined content.
 */
using System.Windows.Controls;

namespace Galtenix.Client.Shell.Home {
    public partial class UserListView : UserControl {
        public UserListView() {
            InitializeComponent();
        }
    }
}
