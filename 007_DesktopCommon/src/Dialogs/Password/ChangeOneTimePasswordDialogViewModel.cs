/*
 * Password-change view model for the one-time case. Because no old password is shown, Ok skips
 * checking the current password, and the new password box takes the initial focus.
 */
using Domain;
using Infrastructure;
using Languages;

namespace Desktop.Common.Dialogs.Password
{
    public class ChangeOneTimePasswordDialogViewModel : ChangePasswordDialogViewModelBase
    {
        public ChangeOneTimePasswordDialogViewModel(ChangePasswordDialog view, IUser user, Frontend.WPF.Services.IMessageBoxService messageBoxService)
            : base(view, user, new PasswordCheck(), messageBoxService)
        {
        }

        public override bool ShowOldPassword
        {
            get { return false; }
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_CHANGE_ONE_TIME_PASSWORD"); }
        }
    }
}
