/*
 * Password-change view model for the regular case. It asks for and verifies the current password
 * before accepting a new one, and uses the standard change-password title.
 */
using Domain;
using Infrastructure;
using Languages;

namespace Desktop.Common.Dialogs.Password
{
    public class ChangeRegularPasswordDialogViewModel : ChangePasswordDialogViewModelBase
    {
        public ChangeRegularPasswordDialogViewModel(ChangePasswordDialog view, IUser user, Frontend.WPF.Services.IMessageBoxService messageBoxService)
            : base(view, user, new PasswordCheck(), messageBoxService)
        {
        }

        public override bool ShowOldPassword
        {
            get { return true; }
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_CHANGE_PASSWORD"); }
        }
    }
}
