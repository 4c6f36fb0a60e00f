/*
 * Saves the raw bytes of the first selected picture to a file the user picks in a save dialog
 * filtered to PNG. The command can run whenever at least one picture is selected and needs no
 * permissions.
 */
using Torvoza.Galtenix.Language;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using SYVARO.Pictures.Models;
using System.Windows.Forms;

namespace SYVARO.Pictures.Commands {
    public class DownloadCommand : MidafenCommand {

        public DownloadCommand(Mediator scope) : base(scope) {
            Title = Language.GetLang("LANG_SAVE");
        }

        public override string Title { get; }

        public override bool CanExecute(object parameter) {
            return Scope.For<PictureInfo>().Selection.Get().Any();
        }

        public override void Execute(object parameter) {
            var pictureInfo = Scope.For<PictureInfo>().Selection.Get().FirstOrDefault();
            if (pictureInfo == null)
                return;

            string path = AskForPath();
            // A cancelled dialog returns null, so nothing is written.
            if (!string.IsNullOrEmpty(path))
                File.WriteAllBytes(path, pictureInfo.Picture.Data);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<IStaticPermissionCheck>();
        }

        private static string AskForPath() {
            var dialog = new SaveFileDialog {
                Filter = $"PNG {Language.GetLang("LANG_PICTURES")} (*.png)|*.png"
            };
            // Only an OK result gives a path; any other result returns null.
            if (dialog.ShowDialog() == DialogResult.OK)
                return dialog.FileName;
            return null;
        }
    }
}
