using System.Windows;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// The log-in window of the client and the CAD plug-ins over Torvoza.Galtenix.ViewModel.LoginViewModel:
    /// user, password, server and database, then the project when the user may see several.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            this.InitializeComponent();
            // A stored password (LoginViewModel.AutoLogin) is shown as dots.
            this.DataContextChanged += (sender, args) =>
            {
                if (this.DataContext is ViewModel.LoginViewModel login)
                {
                    this.PasswordBox.Password = login.Password ?? string.Empty;
                }
            };
        }

        // A PasswordBox can't be bound; its text goes to the view model as it is typed.
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ViewModel.LoginViewModel login)
            {
                login.Password = this.PasswordBox.Password;
            }
        }
    }
}
