using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// The users page of the settings dialog: the users with the columns the view model defines.
    /// </summary>
    public partial class UsersListView : UserControl, IView
    {
        public UsersListView()
        {
            InitializeComponent();
        }
    }
}
