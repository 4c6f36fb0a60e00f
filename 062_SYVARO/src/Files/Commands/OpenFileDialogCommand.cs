/*
 * Opens the properties dialog for one file. The file is either the File passed as the command
 * parameter or the first selected file. A FileDialogViewModel is built over a new FileDialogView.
 * It is shown modally over the currently active application window when one is found, and
 * non-modally otherwise. The active window is matched by comparing each WPF window's handle with
 * the Win32 GetActiveWindow result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;
using SYVARO.Files.ViewModels.Dialog;
using SYVARO.Files.Views.Dialog;
using SYVARO.MainWindow.Views;

using Dialogs = Frontend.WPF.Dialogs.DialogHelper;

namespace SYVARO.Files.Commands
{
    public class OpenFileDialogCommand : MidafenCommand
    {
        private readonly IUser user;
        private readonly IFileServicePreferences preferences;
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public OpenFileDialogCommand(Mediator scope, IUser user, IFileServicePreferences preferences, ISqlExecuter executer, IProject project) : base(scope)
        {
            this.user = user;
            this.preferences = preferences;
            this.executer = executer;
            this.project = project;
        }

        public override string Title { get { return Language.GetLang("LANG_PROPERTIES"); } }

        public override bool CanExecute(object parameter)
        {
            var items = Scope.For<File>().Selection.Get().ToList();
            // The command is enabled only for exactly one selected file that is not new. After
            // that, the file's read permission for the injected user decides.
            if (items.Count() != 1 || items.First().IsNew)
            {
                return false;
            }

            return items.First().CanBeRead(user);
        }

        public override void Execute(object parameter)
        {
            File dbFile;

            // A File passed as the parameter takes priority over the selection. Any other
            // parameter, including null, falls back to the first selected file.
            if (parameter is File)
            {
                dbFile = (File)parameter;
            }
            else
            {
                dbFile = Scope.For<File>().Selection.Get().First();
            }

            var viewModel = new FileDialogViewModel(new FileDialogView(Scope.Views.DialogOwner), dbFile, Scope, preferences, executer, project);

            // This is null when no window of this application is the active Win32 window.
            var owner = FindOwnerDialogOrWindow();

            if (owner == null)
            {
                // Without an owner, the dialog is shown through Show with its view model.
                Dialogs.Show(viewModel.View, viewModel);
            }
            else
            {
                // With an owner, the dialog is shown modally over that window. The background fade
                // depends on the owner's type.
                Dialogs.ShowModal(viewModel.View, owner, ShouldFadeBacground(owner));
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No static permission checks are listed. Access is gated by the read check in
            // CanExecute.
            var list = new List<IStaticPermissionCheck>();

            return list;
        }

        private static bool ShouldFadeBacground(Window owner)
        {
            // The background fades only when the owner is the main MidafenView window.
            return owner.GetType() == typeof(MidafenView);
        }

        private static Window FindOwnerDialogOrWindow()
        {
            // Each open WPF window's handle is compared with the active window handle.
            // SingleOrDefault gives null when none matches.
            return Application.Current.Windows.OfType<Window>().SingleOrDefault(window => new WindowInteropHelper(window).Handle == GetActiveWindow());
        }

        /// <summary>
        /// GetActiveWindow from user32 returns the handle of the active window attached to the
        /// calling thread's message queue.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();
    }
}
