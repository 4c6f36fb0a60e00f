/*
 * Shared logic for changing a user's password; subclasses decide whether the old password is asked
 * for and what the title is. Ok reads the passwords from the dialog and checks them in a fixed
 * order: the old password when it is shown, then that the confirmation matches, then strength. Any
 * failure shows an error and leaves the dialog open. Only when all checks pass does it change the
 * password, update the user's hash, and close with DialogResult true.
 */
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Helpers;
using Languages;

namespace Desktop.Common.Dialogs.Password
{
    public abstract class ChangePasswordDialogViewModelBase : ViewModelBase
    {
        private readonly IUser user;
        private readonly PasswordCheck pwcheck;
        private readonly Frontend.WPF.Services.IMessageBoxService messageBoxService;
        private object closeOnEnter;

        public abstract bool ShowOldPassword { get; }
        public abstract string Title { get; }

        protected ChangePasswordDialogViewModelBase(ChangePasswordDialog view, IUser user, PasswordCheck pwcheck,
                                                    Frontend.WPF.Services.IMessageBoxService messageBoxService)
        {
            this.user = user;
            this.pwcheck = pwcheck;
            this.messageBoxService = messageBoxService;

            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(Cancel);
            // Starts false, so any close other than a successful OK reports false.
            DialogResult = false;
            // Hooks the window's Close to RequestCloseAction, so a close request from this view
            // model closes that window.
            RequestCloseAction += view.Close;
        }

        /// <summary>
        /// Focus goes to the first visible box: the old password box when it is shown, otherwise
        /// the new password box.
        /// </summary>
        public bool IsOldPasswordFocused
        {
            get { return ShowOldPassword; }
        }

        public bool IsNewPasswordFocused
        {
            get { return !ShowOldPassword; }
        }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public object CloseOnEnter
        {
            get { return closeOnEnter; }
            set
            {
                closeOnEnter = value;
                Notify(nameof(CloseOnEnter));
            }
        }

        private void Cancel()
        {
            Close();
        }

        private void Ok(object passwordDialog)
        {
            var haveSecurePassword = passwordDialog as IHavePassword;
            // A parameter that is not an IHavePassword makes OK do nothing, with no message shown.
            if (haveSecurePassword == null) 
                return;

            if (ShowOldPassword)
            {
                var passwordHashInDatabase = user.PasswordHash;
                // Verifies the old password by hashing the user name with the typed password,
                // using the same helper that runs on success, and comparing the result with the
                // user's stored hash.
                var passwordHash = Utils.UsernameAndPasswordMd5(user.UserName,
                    PasswordHelper.ConvertToUnsecureString(haveSecurePassword.OldPassword));
                if (passwordHashInDatabase != passwordHash)
                {
                    messageBoxService.Error(Language.GetLang("LANG_OLD_PASSWORD_NOT_CORRECT"));
                    return;
                }
            }

            var newPassword = PasswordHelper.ConvertToUnsecureString(haveSecurePassword.NewPassword);
            var newPassword2 = PasswordHelper.ConvertToUnsecureString(haveSecurePassword.ConfirmNewPassword);

            if (newPassword != newPassword2)
            {
                messageBoxService.Error(Language.GetLang("LANG_NEW_CONFIRM_PASSWORD_NOT_CORRECT"));
                return;
            }

            if (!pwcheck.IsStrongPassword(newPassword))
            {
                messageBoxService.Error(Language.GetLang("LANG_YOU_HAVE_TO_CHANGE_PASSWORD"));
                return;
            }

            user.ChangePassword(newPassword);
            // Also updates the hash on the user object, so a later change in the same session
            // checks the old password against the new value.
            user.PasswordHash = Utils.UsernameAndPasswordMd5(user.UserName, newPassword);

            messageBoxService.Inform(Language.GetLang("LANG_PASSWORD_CHANGED_SUCCESSFULLY"),
                                     Language.GetLang("LANG_CHANGE_PASSWORD"));

            DialogResult = true;
            Close();
        }
    }
}
