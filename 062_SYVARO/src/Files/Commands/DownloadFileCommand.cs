/*
 * Downloads the selected files through FileService, passing the mediator scope along with them.
 * CanExecute enables the command only for a non-empty selection of saved files that the user may
 * read, and Execute does not repeat these checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Services;

namespace SYVARO.Files.Commands {
    public class DownloadFileCommand : MidafenCommand {
        private readonly IUser user;
        private readonly IFileServicePreferences preferences;

        public DownloadFileCommand(Mediator scope, IUser user, IFileServicePreferences preferences) : base(scope) {
            this.user = user;
            this.preferences = preferences;
        }


        public override string Title {
            get { return Language.GetLang("LANG_DOWNLOAD"); }
        }

        public override bool CanExecute(object parameter) {
            var selectedFiles = Scope.For<Domain.File>().Selection.Get().ToList();
            if (!selectedFiles.Any() || selectedFiles.Any(file => file.IsNew))
                return false;

            // All files must be readable, so a single unreadable file disables the whole download.
            return selectedFiles.All(file => file.CanBeRead(user));
        }

        public override void Execute(object parameter) {
            var selectedFiles = Scope.For<Domain.File>().Selection.Get().ToList();
            new FileService(preferences).DownloadFiles(selectedFiles, Scope);
        }

        /// <summary>
        /// No static permission; read access is checked per file in CanExecute instead.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<IStaticPermissionCheck>();
        }
    }
}
