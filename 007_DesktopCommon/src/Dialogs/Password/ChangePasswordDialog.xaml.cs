/*
 * Password dialog window owned by the main window. It exposes its three password boxes as
 * SecureStrings through IHavePassword, so the view model's OK step can read them from the dialog
 * it receives as the command parameter.
 */
using System.Security;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Helpers;

namespace Desktop.Common.Dialogs.Password
{
    /// <summary>
    /// Interaction logic for ChangePasswordDialog.xaml
    /// </summary>
    public partial class ChangePasswordDialog : IHavePassword
    {
        public ChangePasswordDialog() : base(Frontend.WPF.Dialogs.OwnerType.MainWindow)
        {
            InitializeComponent();
        }

        public SecureString OldPassword
        {
            get { return OldPasswordPasswordBox.SecurePassword; }
        }

        public SecureString NewPassword
        {
            get { return NewPasswordPasswordBox.SecurePassword; }
        }

        public SecureString ConfirmNewPassword
        {
            get { return ConfirmNewPasswordPasswordBox.SecurePassword; }
        }
    }
}
